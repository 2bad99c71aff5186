using UnityEngine;

/// <summary>
/// Detail window of a buy-in tournament, opened from its plate: the machine, name, players, buy-in
/// (or free) and the prize and experience of each rank. Its play control launches the tournament's
/// machine, taking the buy-in unless it is free, and the panel remembers it as the last played.
/// </summary>
public class TournamentDetails : MonoBehaviour
{
	public UISprite iconSprite;
	public UILabel nameLabel;
	public UILabel playersLabel;
	public UILabel buyInLabel;
	public GameObject buyInGroup;
	public GameObject freeGroup;
	public UILabel[] prizeLabels;
	public UILabel[] expLabels;
	public GameObject playButton;

	private string machineName;
	private decimal buyInCost;
	private bool isFree;

	private void Awake()
	{
		UIEventListener.Get(playButton).onClick += OnPlayClick;
	}

	public void SetInfo(string iconName, string tournamentName, int players, decimal buyIn, decimal[] prizePerRank, decimal[] expPerRank, bool free)
	{
		machineName = iconName;
		buyInCost = buyIn;
		isFree = free;
		iconSprite.spriteName = iconName;
		nameLabel.text = tournamentName;
		playersLabel.text = players.ToString();
		buyInLabel.text = buyIn.ToString("#,##0");
		NGUITools.SetActive(freeGroup, free);
		NGUITools.SetActive(buyInGroup, !free);

		for (int i = 0; i < prizeLabels.Length; i++)
		{
			prizeLabels[i].text = prizePerRank[i].ToString("#,##0");
		}
		for (int i = 0; i < expLabels.Length; i++)
		{
			expLabels[i].text = expPerRank[i].ToString("#,##0");
		}
	}

	private void OnPlayClick(GameObject sender)
	{
		TournamentPanel.lastPlayedTournament = nameLabel.text;
		MachineStateManager.LaunchTournamentSlot(machineName, isFree ? 0 : buyInCost, isFree);
	}
}
