/*
 * Shows one finished tournament's result with a collect button. SetUpPrize stores the tournament
 * and payout. Collecting adds the payout as credits, asks listeners to refresh player stats,
 * clears the tournament from the manager, and then removes this panel and has the results grid
 * repositioned.
 */
using UnityEngine;

public class TournamentClaimPanel : MonoBehaviour 
{
	public UILabel tournamentNameLabel;
	public UILabel placeLabel;
	public UILabel prizeAmountLabel;
	public Collider collectButton;
	
	decimal playerPrize;
	BYOCTournament byocTournament;
	
	public void SetUpPrize(BYOCTournament tournament)
	{
		byocTournament = tournament;
		tournamentNameLabel.text = tournament.name;
		// The payout is cached here so the claim adds exactly the amount that was displayed.
		playerPrize = tournament.getPlayerPayout();
		placeLabel.text = tournament.getPlayerPlace() + Ordinal.AddOrdinal(tournament.getPlayerPlace()) + "Place"; 
		prizeAmountLabel.text = playerPrize.ToString("#,##0");
	}

	void ClaimPrize()
	{
		Debug.LogWarning("TournamentClaimPanel] " + playerPrize + " prize claimed.");
		
		App.Player.AddCredits(playerPrize);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
		
		MonoSingleton<BYOCTournamentManager>.Instance.clearFinishedTourney(byocTournament);
		
		Destroy();
	}
	
	void Destroy()
	{
		MonoSingleton<GlobalTournamentResults>.Instance.yieldRepositionGrid(0.1f);
		NGUITools.Destroy(this.gameObject);
	}
	
	void OnCollectButtonClick()
	{
		ClaimPrize();
	}
}
