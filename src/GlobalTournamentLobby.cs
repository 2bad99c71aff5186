/*
 * Fills the tournament lobby with one panel per tournament the manager reports, and shows how many
 * finished tournaments are waiting to be claimed. Each time the object is enabled, the panel list
 * is grown or shrunk to the tournament count, every panel is refilled in list order, and the grid
 * is laid out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalTournamentLobby : MonoBehaviour 
{
	public TournamentGamePanel tournamentPrefab;
	public UIGrid grid;
	public UILabel claimAmount;
	
	List<TournamentGamePanel> tournamentPanelList = new List<TournamentGamePanel>();
	
	void OnEnable()
	{
		Refresh();
		SetClaimLabel();
	}

	public bool IsRootActive
	{
		get
		{
			return transform.root.gameObject.activeSelf;
		}
	}
	
	TournamentGamePanel CreatePanel()
	{
		return NGUITools.AddChild(grid.gameObject, tournamentPrefab.gameObject).GetComponent<TournamentGamePanel>();
	}
	
	void Refresh()
	{
		List<BYOCTournament> currentTournamentList = MonoSingleton<BYOCTournamentManager>.Instance.getTournamentList();
		// Positive means panels must be added and negative means some must be removed; for
		// example, 5 tournaments and 7 children removes the two oldest panels.
		int listDifference = currentTournamentList.Count - grid.transform.childCount;
		
		for (int i = 0; i < Mathf.Abs(listDifference); i++)
		{
			if (listDifference > 0)
			{
				tournamentPanelList.Add(CreatePanel());
			}
			else
			{
				NGUITools.Destroy(tournamentPanelList[0].gameObject);
				tournamentPanelList.RemoveAt(0);
			}
		}
		
		for (int i = 0; i < tournamentPanelList.Count; i++)
		{
			// Panel i always shows tournament i, so panels are reused rather than rebuilt on each
			// refresh.
			tournamentPanelList[i].SetUpPanel(currentTournamentList[i].name, currentTournamentList[i].prize, currentTournamentList[i].totalPlayers, currentTournamentList[i].timeEnd, currentTournamentList[i].machineList);
		}
		
		grid.Reposition();
	}

	void SetClaimLabel()
	{
		claimAmount.text = MonoSingleton<BYOCTournamentManager>.Instance.getFinishedTourneys().Count.ToString();
	}
}
