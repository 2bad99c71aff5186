/*
 * Shows the end-of-tournament result for the tournament published by GlobalTournamentStatsUI:
 * place, payout, and a "top N" note. Either the win group or the lose group is shown, depending on
 * the payout. Collect adds the payout as credits, while Continue does not. Both then clear the
 * tournament and ask the handler to close the HUD.
 */
using UnityEngine;

public class TournamentResultsPopUp : MonoBehaviour 
{
	public UILabel amountLabel;
	public UILabel placeLabel;
	public UILabel detailLabel;
	public Ordinal ordinal;
	public GameObject winGroup;
	public GameObject loseGroup;
	
	public BYOCTournament byocTournament;
	
	decimal payout = 0;

	void OnEnable()
	{
		SetUpUI();
	}
	
	void SetUpUI()
	{
		byocTournament = GlobalTournamentStatsUI.currentBYOCTournament;
		
		if ( byocTournament == null )
		{
			Debug.LogError("[TournamentResultsPopup (BYOCTournament)] - A tournament just completed while the player is in the game scene, but the currentTournament reference is null.");
			// Without a tournament there is nothing to show, so the window closes instead of
			// showing stale labels.
			CloseWindow();
		}
		else
		{
			int playerPlace = byocTournament.getPlayerPlace();
			placeLabel.text = playerPlace.ToString();
			ordinal.SetOrdinalString(playerPlace);
			payout = byocTournament.getPlayerPayout();

			amountLabel.text = payout.ToString("#,##0");
			int totalPlayers = byocTournament.totalPlayers;
			
			int topPlaces = 10;
			
			// The top-places figure depends on the field size: up to 100 players gives 10, up to
			// 250 gives 25, and more gives 50. For example, 180 players shows 25.
			if( totalPlayers <= 100 )
			{
				topPlaces = 10;
			}
			else if ( totalPlayers <= 250 )
			{
				topPlaces = 25;
			}
			else
			{
				topPlaces = 50;
			}
			
			detailLabel.text = string.Format(Localization.Localize("top_in_position", string.Empty), topPlaces);
			
			// A zero payout counts as a loss, so only a positive payout shows the win group.
			NGUITools.SetActive(winGroup, payout > 0);
			NGUITools.SetActive(loseGroup, payout <= 0);
		}
	}
	
	void Collect()
	{
		App.Player.AddCredits(payout);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
		MonoSingleton<BYOCTournamentManager>.Instance.clearFinishedTourney(byocTournament);
		
		if (MonoSingleton<UIBYOCTournmanetHandler>.Instance != null)
		{
			MonoSingleton<UIBYOCTournmanetHandler>.Instance.CloseTournamenHUD();
		}
		
		this.CloseWindow();
	}
	
	void Continue()
	{
		MonoSingleton<BYOCTournamentManager>.Instance.clearFinishedTourney(byocTournament);
		
		if (MonoSingleton<UIBYOCTournmanetHandler>.Instance != null)
		{
			MonoSingleton<UIBYOCTournmanetHandler>.Instance.CloseTournamenHUD();
		}
		
		this.CloseWindow();
	}
	
	void CloseWindow()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
}
