using UnityEngine;

/// <summary>
/// The level-up message with the player's new level.
/// </summary>
public class LevelupPopup : MonoBehaviour
{
	public UILabel levelLabel;

	void OnEnable()
	{
		levelLabel.text = App.Player.level.ToString();
	}

	public void TurnOn()
	{
		NGUITools.SetActive(gameObject, true);
	}

	/// <summary>
	/// A tap on the window closes it.
	/// </summary>
	void OnClick()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
