using UnityEngine;

/// <summary>
/// Tells players below level 5 about the gift waiting for them there.
/// </summary>
public class Level5GiftTeaser : MonoBehaviour
{
	public UILabel amountLabel;

	void OnEnable()
	{
		amountLabel.text = Economy.level5GiftAmount.ToString(Game.numberFormat);
	}

	/// <summary>
	/// A tap on the window closes it.
	/// </summary>
	void OnClick()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
