using UnityEngine;

/// <summary>
/// The level-up message with the player's new level; showing it grants the level's bonus credits,
/// and so does each further level-up while it is up.
/// </summary>
public class LevelupPopup : MonoBehaviour
{
	public UILabel levelLabel;

	void OnEnable()
	{
		levelLabel.text = App.Player.level.ToString();
		PlayerScore.Instance.addRewardsToPlayer();
	}

	/// <summary>
	/// Opens the window; when it is already up, it shows the further level reached and grants its bonus.
	/// </summary>
	public void TurnOn()
	{
		if (gameObject.activeInHierarchy)
		{
			OnEnable();
		}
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
