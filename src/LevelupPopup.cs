using UnityEngine;

/// <summary>
/// The level-up message with the player's new level; showing it grants the level's bonus credits.
/// </summary>
public class LevelupPopup : MonoBehaviour
{
	public UILabel levelLabel;

	void OnEnable()
	{
		levelLabel.text = App.Player.level.ToString();
		PlayerScore.Instance.addRewardsToPlayer();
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
