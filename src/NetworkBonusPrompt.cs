using UnityEngine;

/// <summary>
/// Tells the player about the network bonus: how many of the publisher's games are installed and
/// the bonus they add to each collect. The close button hides it.
/// </summary>
public class NetworkBonusPrompt : MonoBehaviour
{
	[SerializeField] private UILabel ratioLabel;
	[SerializeField] private UILabel bonusLabel;
	[SerializeField] private UIButton closeButton;

	private void Awake()
	{
		UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
	}

	private void OnEnable()
	{
		ratioLabel.text = MoreGamesBonusManager.GamesInstalledRatio;
		bonusLabel.text = "+" + MoreGamesBonusManager.GetTotalBonus().ToString(Game.numberFormat);
	}

	private void OnCloseClicked(GameObject sender)
	{
		NGUITools.SetActive(gameObject, false);
	}
}
