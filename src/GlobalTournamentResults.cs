using System.Collections;
using UnityEngine;

/// <summary>
/// Lobby list of finished tournaments waiting to be claimed: one claim panel per tournament of
/// BYOCTournamentManager.getFinishedTourneys, laid out by the grid. A panel removes itself once
/// claimed and has the grid laid out again.
/// </summary>
public class GlobalTournamentResults : MonoBehaviour
{
	public TournamentClaimPanel claimPanelPrefab;
	public UIGrid grid;

	private void OnEnable()
	{
		foreach (Transform child in grid.transform)
		{
			NGUITools.Destroy(child.gameObject);
		}

		foreach (BYOCTournament tournament in MonoSingleton<BYOCTournamentManager>.Instance.getFinishedTourneys())
		{
			TournamentClaimPanel panel = NGUITools.AddChild(grid.gameObject, claimPanelPrefab.gameObject).GetComponent<TournamentClaimPanel>();
			panel.SetUpPrize(tournament);
		}

		grid.Reposition();
	}

	/// <summary>Lays the grid out again after delay seconds, once a removed panel is gone.</summary>
	public void yieldRepositionGrid(float delay)
	{
		StartCoroutine(RepositionGrid(delay));
	}

	private IEnumerator RepositionGrid(float delay)
	{
		yield return new WaitForSeconds(delay);
		grid.Reposition();
	}
}
