/*
 * Builds a row of tournament plates from the tournament list in SlotsApp.Data each time the panel
 * is enabled. Half a second later it centers the view on the plate whose name matches
 * lastPlayedTournament. Each plate receives its entry fee, prize pool and per-rank payouts and
 * experience, adjusted by any active sale or special. Each plate also gets a link to the shared
 * detail window it opens when clicked. Plates are rebuilt only when the number of tournaments
 * changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TournamentPanel : MonoBehaviour
{
	public GameObject platePrefab;
	public UIGrid grid;
	public TournamentDetails detailWindow;
	public UICenterOnTarget centerOnTarget;
	public int displayCount = 6;
	
	/// <summary>
	/// Plates in the same order as SlotsApp.Data.tournaments; GetPlateFromName searches this list
	/// and DestroyPlates empties it.
	/// </summary>
	List<TournamentPlate> plates = new List<TournamentPlate>();
	decimal[] places = new decimal[] {1, 1, 2, 6, 40, 50};
	int numPlayers = 100;
	const decimal payoutRake = .1m;
	
	/// <summary>
	/// Static, so it outlives panel instances; CenterOnTarget compares it with each plate's
	/// tournament name.
	/// </summary>
	public static string lastPlayedTournament = string.Empty;
	
	const string NAME_KEY = "name";
	const string PRIZE_POOL_KEY = "prizePool";
	const string FEE_KEY = "fee";
	const string ICON_KEY = "icon";
	const string ORDER_KEY = "order";
	const string FREE_KEY = "free";
	
	void OnEnable()
	{
		if(SlotsApp.Data == null ||
			SlotsApp.Data.tournaments == null)
			return;

		displayCount = SlotsApp.Data.tournaments.Count;

		CreatePlates();

		Invoke ("CenterOnTarget", 0.5f);
	}
	
	public void CreatePlates()
	{
		// Only a change in count triggers a rebuild: if the list keeps its length but its entries
		// change, the existing plates keep their old info.
		if(plates.Count != displayCount)
		{
			DestroyPlates();
			
			for(int i = 0; i < displayCount; i++)
			{
				GameObject go = NGUITools.AddChild(grid.gameObject, platePrefab);	
				TournamentPlate tp = go.GetComponent<TournamentPlate>();
				plates.Add(tp);
				tp.TD = detailWindow;
				
				Dictionary<string, object> tournament = SlotsApp.Data.tournaments[i] as Dictionary<string, object>;
				string tourneyName = (string)tournament[NAME_KEY];
				
				// The fee is parsed from its string form, so both a numeric and a text value are
				// accepted; the timed tournament sale halves it before any value below is derived
				// from it.
				decimal fee = decimal.Parse(tournament[FEE_KEY].ToString());
				if(MonoSingletonSelfGenerating<TimedSalesHandler>.Instance.IsTimedSaleActive(SaleType.TimedSale2_Tournament))
					fee /= 2;

				string spriteName = (string)tournament[ICON_KEY];
				int order = int.Parse(tournament[ORDER_KEY].ToString());
				bool isFree = tournament.ContainsKey(FREE_KEY);
				
				// Payouts for six rank tiers come from the multiplier table at indices 0, 1, 2, 4
				// and 10, each times the fee, and the last tier pays nothing; experience follows
				// the same pattern except that its last tier equals the fee.
				decimal[] payoutRanks = new decimal[] { 
					Game.tournamentPayoutMults[0]*fee,
					Game.tournamentPayoutMults[1]*fee, 
					Game.tournamentPayoutMults[2]*fee,
					Game.tournamentPayoutMults[4]*fee,
					Game.tournamentPayoutMults[10]*fee,
					0
				};
				
				decimal[] expRanks = new decimal[] {
					Game.tournamentExpMults[0]*fee,
					Game.tournamentExpMults[1]*fee,
					Game.tournamentExpMults[2]*fee,
					Game.tournamentExpMults[4]*fee,
					Game.tournamentExpMults[10]*fee,
					fee
				};

                if (SpecialsManager.IsActive(SpecialsManager.double_xp_tournament))
                {
                    for (int j = 0; j < expRanks.Length; j++)
                        expRanks[j] *= 2;
                }
				// Applied after any doubling, so with both specials active the top three
				// experience values end at 20 times their base.
				if(SpecialsManager.IsActive(SpecialsManager.ten_xp_top_tournament))
				{
                    for (int j = 0; j < 3; j++)
                        expRanks[j] *= 10;
				}

                // The pool keeps 90% of 100 entrants' fees and is taken before the half-price
                // special: a fee of 1000 halved by a timed sale to 500 gives 100 × 500 × 0.9 =
                // 45,000, while the half-price special then shows a buy-in of 250. Payouts and
                // experience above also use the fee from before that special.
                decimal totalPrize = numPlayers * fee * 0.9m;

                if(SpecialsManager.IsActive(SpecialsManager.half_price_tournament))
					fee *= 0.5m;
				
				tp.SetInfo(spriteName, tourneyName, numPlayers, totalPrize, fee, payoutRanks, expRanks, isFree);

				// The object name starts with the tournament's order value, e.g. "3_tournament".
				go.name = (order + "_tournament");

				LevelDefinition def = LevelManager.getLevelDefinition(spriteName);
				tp.SetLevelDefinition(def);
            }
			
			grid.Reposition(false);
		}
	}
	
	public void DestroyPlates()
	{
		if (plates.Count <= 0) return;
		
		for(int i = 0; i < plates.Count; i++)
		{
			GameObject go = plates[i].gameObject;
			
			Destroy(go);
		}
		
		plates.Clear();
	}
	
	void CenterOnTarget()
	{
		TournamentPlate tp = GetPlateFromName(TournamentPanel.lastPlayedTournament);
		
		if(tp != null)
			centerOnTarget.RecenterOnGameObject(tp.gameObject);
	}
	
	/// <summary>
	/// Returns the first plate whose tournament name equals the argument, or null when none matches
	/// or no plates exist.
	/// </summary>
	TournamentPlate GetPlateFromName(string name)
	{
		TournamentPlate t = null;
		
		if(plates.Count > 0)
		{
			for(int i = 0; i < plates.Count; i++)
			{
				if(plates[i].TournamentName == name)
				{
					t = plates[i];
					break;
				}
			}
		}
		
		return t;
	}
}
