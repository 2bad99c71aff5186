using UnityEngine;

/// <summary>
/// Tells the player a free key was earned, with the keys now held.
/// </summary>
public class KeyEarnedWindow : MonoBehaviour
{
	public UILabel keysLabel;

	void OnEnable()
	{
		keysLabel.text = App.Player.Properties.keys.ToString();
	}

	/// <summary>
	/// A tap on the window closes it.
	/// </summary>
	void OnClick()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
