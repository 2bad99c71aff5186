/*
 * Holds slots-specific data: string lookups by key for bound labels, tournament history and
 * definitions, newly unlocked locations, and location purchase and unlock rules. The constructor
 * restores unlocked locations from PlayerPrefs, then loads saved tournament history and the
 * tournament definitions from resources. A failure there is logged and leaves the handler usable.
 * History is trimmed to the newest 20 rows when definitions load and when saved. Location changes
 * are written back to PlayerPrefs as JSON right away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pririto.storage;
using MiniJSON;

using UnityEngine;

namespace pririto.bslots {
	public class BSlotsDataHandler
	{
		/// <summary>
		/// Turns a key string into display text, reading live values from App.Player, Economy and
		/// PackagesManager on each call.
		/// </summary>
		protected class BSlotsDataKeysMap 
		{
			private BSlotsDataHandler dataHandler;
			
			public BSlotsDataKeysMap(BSlotsDataHandler dataHandler) 
			{
				this.dataHandler = dataHandler;
			}
			
			public string findDataForKey(string key, string index, string innerIndex)
			{
				switch(key)
				{
					case "player_level":
				    	return App.Player.level.ToString();
					case "player_coins":
						return App.Player.Properties.coins.ToString();
					case "player_credits":
				    	return App.Player.credits.ToString();
					case "player_keys":
						return App.Player.Properties.keys.ToString();
					case "player_experience":
						return App.Player.experience.ToString();
					case "level_credits":
						// The credits bonus gets a leading plus sign, so 50 shows as "+50".
						return "+" + Economy.levelCreditBonus;
					case "level_coins":
						return Economy.levelCoinBonus.ToString();
					case "level_keys":
						return Economy.levelKeyBonus.ToString();
					case "credit_store_price":
						// index is one-based: "3" reads store package position 2, and int.Parse
						// throws on a null or non-numeric index.
						return PackagesManager.GetPriceByIndex("credits", int.Parse(index)-1) + "";
					case "credit_store_sale_price":
						return PackagesManager.GetSalePriceByIndex("credits", int.Parse(index)-1) + "";
					case "credit_store_credits":
						return PackagesManager.GetCreditsAmountByIndex("credits", int.Parse(index)-1) + "";
					case "credit_store_id":
						return PackagesManager.GetIdByIndex("credits", int.Parse(index)-1);	
					case "slots_payout":
						return "SLOTS 2.0--this-needs-implmentation-if-its-even-used";
					case "contact_email":
						return App.Config.GetSupportEmail((int) App.Player.TotalPurchase);
					case "player_powerups":
				    	// The "n0" format adds group separators without decimals, so 1200 shows as
				    	// "1,200" in an English culture.
				    	return  App.Player.Properties.powerups.Count.ToString("n0");
					default:
						// Unknown keys return this message as text, so a mistyped key appears on
						// the label itself instead of throwing.
						return "DataHandler. No data for key " + key;
				}
			}
		}
		
		private BSlotsDataKeysMap dataMap;
		
		private StorageManager manager;
		
		public BSlotsDataHandler(StorageManager manager, Dictionary<string, object> gameConfig = null)
		{
			dataMap = new BSlotsDataKeysMap(this);
			this.manager = manager;
			
			// With nothing saved, the default "[]" yields an empty list.
			processNewlyUnlockedLocations(Json.Deserialize(PlayerPrefs.GetString("player_newlyUnlockedLocations", "[]")) as IList);
			
			// The lists exist before parsing, because ParseTournament may save the empty history
			// and both parsers add to them.
			tournamentHistory = new List<Dictionary<string, object> >();
			tournaments = new List<Dictionary<string, object> >();
			
			try {
				// The static path is set whole on each construction, so a second handler reads
				// the same file.
				tournamentDefPath = App.Config.ResourcesDataPath + "/tournaments";
				ParseTournament();
				ParseTournamentsDefinition();
			} catch(Exception) {
				Debug.LogError("Error parsing tournaments, but app is fine");
			}
		}
		
		public List<Dictionary<string, object> > tournamentHistory;
		private static string tournamentPath = "tournament_history";
		
		public List<Dictionary<string, object> > tournaments;
		private static string tournamentDefPath = "tournaments";
		
		public void SaveTournaments()
        {
			// Keeps only the newest 20 rows: with 25 rows, GetRange(5, 20) saves rows 5 through
			// 24.
			Dictionary<string, object> destout = new Dictionary<string, object>();

            // if we have more than 20 tournament history rows, save only most recent 20.
            destout.Add("tournaments", 
				(tournamentHistory.Count > 20 ? tournamentHistory.GetRange(tournamentHistory.Count - 20, 20) : tournamentHistory)
			);
			
			pririto.storage.utils.DataStoring dataStoring = new pririto.storage.utils.DataStoring();
			
			PlayerPrefs.SetInt("player_tournament_played", 2);
			PlayerPrefs.Save();

			// Drops the "free" key from the first tournament definition in memory only; the
			// definitions themselves are not saved here.
			if (tournaments.Count > 0 && tournaments[0].ContainsKey("free"))	tournaments[0].Remove("free");
			
			dataStoring.SaveData(destout, BSlotsDataHandler.tournamentPath);
		}

		private void ParseTournament() {
			pririto.storage.utils.DataStoring dataStoring = new pririto.storage.utils.DataStoring();
			IDictionary data = dataStoring.LoadData(tournamentPath);
			
			// With no saved history, the current empty history is written under the same path.
			if(data == null) {
				dataStoring.SaveData(new Dictionary<string, object>() {{"tournaments", tournamentHistory}}, tournamentPath);
			}
			else {
				populateTournamentStatistics(data);	
			}
		}
		
		private void ParseTournamentsDefinition() {
			pririto.storage.utils.DataStoring dataStoring = new pririto.storage.utils.DataStoring();
			IDictionary data = dataStoring.LoadFromResources(tournamentDefPath);
			
			if(data == null) {
				Debug.LogError("could not parse tournaments definition " + tournamentDefPath);
				return;
			}
			
			IList list_t = data["tournaments"] as IList;
			
			// Order numbers follow file order starting at 1. exp comes from an explicit "exp"
			// field, or else from Game.getTournamentExp of the rank, with rank 0 when it is
			// missing.
			int order = 1;
			int hasPlayedSentence = PlayerPrefs.GetInt("player_tournament_played", 0);
			foreach(object obj_t in list_t) {
				JsonDictionary tournament = new JsonDictionary(obj_t as IDictionary);

				Dictionary<string, object> dict_t = new Dictionary<string, object>() {
					{"name",  tournament.getString("name", string.Empty)},
					{"fee",  tournament.getString("fee", string.Empty)},
					{"icon",  tournament.getString("icon", string.Empty)},
					{"order",  order},
					{ "exp",  (tournament.getData().Contains("exp") ? tournament.getInt("exp", 0) : (int)Game.getTournamentExp(tournament.getInt("rank", 0)))}
				};

				tournaments.Add(dict_t);

				order++;
			}
			
			// History rows load before definitions, so this also trims saved history to its newest
			// 20.
			if (tournamentHistory.Count > 20) {
				tournamentHistory = tournamentHistory.GetRange(tournamentHistory.Count - 20, 20);
			}
		}
		
		private void populateTournamentStatistics(IDictionary data) {
			IList list_t = data["tournaments"] as IList;

			foreach(object obj_t in list_t) {
				JsonDictionary tournament = new JsonDictionary(obj_t as IDictionary);
				
				// A missing date or payout parses the empty string and throws, which ends in the
				// constructor's catch and skips the definitions too. NumberStyles.Any lets payouts
				// such as "$1,250.50" parse in an English culture.
				Dictionary<string, object> dict_t = new Dictionary<string, object>() {
					{"name",  tournament.getString("name", string.Empty)},
					{"date",  DateTime.Parse(tournament.getString("date", string.Empty))},
					{"rank",  tournament.getInt("rank", 0)},
					{"exp",  tournament.getInt("exp", 0)},
					{"payout",  Double.Parse(tournament.getString("payout", string.Empty), System.Globalization.NumberStyles.Any)}
				};
				
				tournamentHistory.Add(dict_t);
			}
		}
		
		//For level locations
		public List<string> newlyUnlockedLocations;
		private void processNewlyUnlockedLocations(IList locs) {
			newlyUnlockedLocations = new List<string>();
			foreach(object loc in locs) {
				newlyUnlockedLocations.Add(loc.ToString());
			}
		}
		
		/// <summary>
		/// Adds each location once and saves the list to PlayerPrefs only when it changes.
		/// </summary>
		public void AddNewlyUnlockedLocations(string newLoc) {
			if(!newlyUnlockedLocations.Contains(newLoc)) {
				newlyUnlockedLocations.Add(newLoc);
				PlayerPrefs.SetString("player_newlyUnlockedLocations", Json.Serialize(newlyUnlockedLocations));
			}
		}
		
		public void ClearNewlyUnlockedLocations() {
			newlyUnlockedLocations.Clear();
			PlayerPrefs.SetString("player_newlyUnlockedLocations", Json.Serialize(newlyUnlockedLocations));
		}
		
		/// <summary>
		/// Saves even when the location was not in the list.
		/// </summary>
		public void RemoveNewlyUnlockedLocation(string rmLoc) {
			newlyUnlockedLocations.Remove(rmLoc);
			PlayerPrefs.SetString("player_newlyUnlockedLocations", Json.Serialize(newlyUnlockedLocations));
		}
		
		public string getDataForKey(string key, string index, string innerIndex) 
		{
			return dataMap.findDataForKey(key, index, innerIndex);
		}
		
		public string getPlayerVirtualCurrencies () 
		{
			
			switch (SlotsApp.getGame()) {
			case SlotsApp.GameNames.SlotsHeaven:
				// For SlotsHeaven, 100 credits and 5 keys give "C=100 K= 5"; other games show
				// credits only.
				return "C=" + App.Player.credits + " K= " + App.Player.Properties.keys;
			default:
				return "C=" + App.Player.credits; // default: display credits
			}
		}
		
		public KnobsModel getKnobs() 
		{
			return (KnobsModel) manager.getData("knobs");
		}
		
		public bool IsLocationUnlocked(string locationId) 
		{
			// Every location counts as unlocked in BibleSlots. Elsewhere the player needs at least
			// the level definition's unlockLevel, so level 10 against 12 is locked.
			if(SlotsApp.getGame() == SlotsApp.GameNames.BibleSlots) {
				// INCONSISTENT DEFAULT, but used to be what the default is, safeguard
				return true;
			}
			
			if(App.Player.level < LevelManager.Instance.GetLevelDefinition(locationId).unlockLevel) {
				return false;
			}
			
			return true;
		}
		
		public bool PurchaseLocation(string locationId)
		{
			// Order matters: an owned location returns true without charging, so a repeat purchase
			// never takes credits twice. Otherwise 2500 credits are deducted, so 3000 leaves 500,
			// and state is saved.
			if (locationId == null) {
				return false;
			}
			if (App.Player.Properties.Locations.Contains(locationId)) {
				return true;
			}
			if (App.Player.credits < 2500) {
				return false;
			}
			App.Player.AddCredits(-2500);
			App.Player.Properties.Locations.Add(locationId);
			App.Player.SaveState();
			return true;
		}
		
		public bool GameHasPowerups(SlotsApp.GameNames currGame) 
		{	
			if(currGame == SlotsApp.GameNames.SlotsHeaven) {
				return true;
			} else {
			    return false;
			}
		} 

		public string IsNewMachineUnlocked(int playerLevel) 
		{
			// Returns a location name only in SlotsHeaven, only at player levels up to 46, and
			// only when a location unlocks exactly at playerLevel and is not yet owned; otherwise
			// it returns null. The cap checks App.Player.level, not playerLevel.
			if(SlotsApp.getGame() != SlotsApp.GameNames.SlotsHeaven) {
				return null;
			}
			if(App.Player.level > 46) {
				Debug.LogWarning("Over level 46. Disabled the 'new locations' level unlocking, until we are ready to release them");
				return null;
			}
			
			if((isLocationPurchased(GetLocationUnlockedByLevel(playerLevel))))
			{
				return null;
			}
			else 
			{
				return GetLocationUnlockedByLevel(playerLevel);
			}   
		}
		
		public string GetLocationUnlockedByLevel(int playerLevel)
		{
			// The first level in LevelManager order with a matching unlockLevel wins; null when
			// none matches.
			for(int i = 0; i < LevelManager.Instance.levels.Length; i++) {
				if(LevelManager.Instance.levels[i].unlockLevel == playerLevel) {
					return LevelManager.Instance.levels[i].levelName;
				}
			}
			return null;
		}
		
		public bool isLocationPurchased(string locationId)
		{
			Player player = App.Player;
			// Assume all location can be purchased with credits.
			
			if (player.Properties.Locations.Contains(locationId)) {
				return true;
			}
			return false;
		}
		
		
	}
}
