/*
 * Owns the tournament HUD and lobby and decides when the HUD is opened, tweened in or out, or
 * closed. Every 60 seconds it asks the manager for the current machine's tournament. A different
 * hash code counts as a new tournament and reopens the HUD. Because hasShownHUD starts false, the
 * first check opens the HUD once. The static Show and Hide helpers do nothing when no instance
 * exists.
 */
using UnityEngine;

public class UIBYOCTournmanetHandler : MonoSingleton<UIBYOCTournmanetHandler> 
{
	public GlobalTournamentStatsUI tournamentHUD;
	public GlobalTournamentLobby tournamentLobby;
	
	bool hasShownHUD = false;
	float updateTime = 60f;
	
	BYOCTournament currentTournament;
	int tournamentHashCode;
	
	void LateUpdate()
	{
		updateTime -= Time.deltaTime;
		
		if (updateTime > 0)
		{
			return;
		}
		
		// With no manager the handler disables itself, so LateUpdate stops polling.
		if (!MonoSingleton<BYOCTournamentManager>.Instance)
		{
			Debug.LogError("UIBYOCTournmanetHandler Error: Did not find tournament BYOCTournamentManager.Instance", this.gameObject);
			this.enabled = false;
			return;
		}
		
		BYOCTournament checkTournament = MonoSingleton<BYOCTournamentManager>.Instance.getTournamentForMachine(Game.levelName);
		
		if (checkTournament != null)
		{
			int checkHashCode = checkTournament.GetHashCode();
			
			// A new tournament resets hasShownHUD, so it gets the HUD even if the player left an
			// earlier one.
			if (tournamentHashCode != checkHashCode)
			{
				hasShownHUD = false;
				currentTournament = checkTournament;
				tournamentHashCode = checkHashCode;
			}
		}
		
		if (!hasShownHUD)
		{
			hasShownHUD = true;
			OpenTournamentHUD();
		}

		updateTime = 60f;
	}
	
	public static void ShowTournamentHUD()
	{
		if (MonoSingleton<UIBYOCTournmanetHandler>.Instance == null)
		{
			return;
		}
		
		MonoSingleton<UIBYOCTournmanetHandler>.Instance.ShowHUD();
	}
	
	public static void HideTournamentHUD()
	{
		if (MonoSingleton<UIBYOCTournmanetHandler>.Instance == null)
		{
			return;
		}
		
		MonoSingleton<UIBYOCTournmanetHandler>.Instance.HideHUD();
	}
	
	public void CloseTournamenHUD()
	{
		// Nothing is closed while the lobby's root is active.
		if ( tournamentLobby != null && tournamentLobby.IsRootActive )
		{
			return;
		}
		
		if (tournamentHUD != null)
		{
			StartCoroutine(tournamentHUD.CollapseMain(true));
		}
	}
	
	public void OpenTournamentHUD()
	{
		// SetActiveUI may refuse to show the HUD if the player has left this same tournament.
		tournamentHUD.SetActiveUI(true);
	}
	
	public void ShowHUD()
	{
		tournamentHUD.TweenIn(true);
	}
	
	public void HideHUD()
	{
		tournamentHUD.TweenIn(false);
	}
}
