using UnityEngine;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using pririto.storage;
using pririto.plugins;

[System.Serializable]
public class PlayerProperties
{
	private const string last_more_games_key = "last_more_games";
	#region public members
	public int coins = 10;
	public int keys = 10;
	public int queensFavorLevel = 1;
	public Dictionary<string, int> powerups = new Dictionary<string, int>();
	public int treasure_chances = 0;
	public int wheel_spins = 0;
	public int twoJackpotWedges = 0;
	public int freeEgg = 0;
	public bool receivedHDAward = false;
	[SerializeField]
	private Dictionary<string, Dictionary<string, object>> scrapbooks = new Dictionary<string, Dictionary<string, object>>();
	public System.DateTime last_treasure = System.DateTime.UtcNow;
	public int[] chest_values = new int[9];
	public int[] chest_states = new int[9];
	public System.DateTime last_wheel_spin = System.DateTime.UtcNow;
	[SerializeField]
	private Dictionary<int, System.DateTime> eggs = new Dictionary<int, System.DateTime>();
	#endregion
	#region private members
	private string _profile_name = "default";

	[SerializeField]
	public int profile_avatar_id = 1;
	[SerializeField]
	private List<string> locations = new List<string>();

	[SerializeField]
	public Dictionary<string, Dictionary<string, int>> machine_scores = new Dictionary<string, Dictionary<string, int>>();

	public Dictionary<string, Dictionary<string, decimal>> machine_jackpots = new Dictionary<string, Dictionary<string, decimal>>();

	public int SeasonGift = 1;
	public decimal SyncJackpot = -1;

	bool justOOC = false;

	#endregion

	#region public methods
	public PlayerProperties(bool isPlayerNew)
	{
		if (isPlayerNew)
		{
			CreateNew();
		}
		else
		{
			LoadFromLocal();
		}
	}

	public void Encode(ref Dictionary<string, object> jsonPlayer)
	{
		jsonPlayer.Add("coins", coins);
		jsonPlayer.Add("keys", keys);
		jsonPlayer.Add("powerups", powerups);
		jsonPlayer.Add("queensFavorLevel", queensFavorLevel);
		jsonPlayer.Add("lifetime_tournaments", lifetimeTournaments);
		jsonPlayer.Add("season_gift", SeasonGift);

		if(locations.Count > 0)
		{
			jsonPlayer.Add("locations", locations);
		}
		if(machine_scores.Keys.Count > 0)
		{
			jsonPlayer.Add("machine_scores", Json.Serialize(machine_scores));
		}

		if (machine_jackpots.Keys.Count > 0)
		{
			jsonPlayer.Add("machine_jackpots", Json.Serialize(machine_jackpots));
		}

		if (SyncJackpot != -1)
		{
			jsonPlayer.Add("jackpot", SyncJackpot.ToString());
			SyncJackpot = -1;
		}

		jsonPlayer.Add("second_jackpot", twoJackpotWedges);

		jsonPlayer.Add(last_more_games_key, last_more_games_bonus.ToString());
		EditorLog("ENCODE ~ last_more_games, " + last_more_games_bonus.ToString());
	}

	public void UpdateData(IDictionary diff)
	{
		this.SetLastMoreGamesFromDiff(diff);
	}

	public void Update(IDictionary diff)
	{
		keys = (diff["keys"] != null) ? int.Parse(diff["keys"].ToString()) : keys;
		coins = (diff["coins"] != null) ? int.Parse(diff["coins"].ToString()) : coins;
		if(diff["powerups"] != null)
		{
			ParsePowerups(diff["powerups"] as IDictionary);
		}
		if (diff["locations"] != null)
		{
			ParseLocations(diff["locations"] as IList);
		}
		if(diff["machine_scores"] != null)
		{
			ParseMachineScores(diff["machine_scores"].ToString());
		}
		if(diff["machine_jackpots"] != null)
		{
			ParseBibleJackpots(diff["machine_jackpots"].ToString());
		}
		
		queensFavorLevel = (diff["queensFavorLevel"] != null) ? int.Parse(diff["queensFavorLevel"].ToString()) : queensFavorLevel;

		if(diff.Contains("season_gift"))
		{
			int newSeasonGift = int.Parse(diff["season_gift"].ToString());
			if(newSeasonGift > SeasonGift)
			{
				SeasonGift = newSeasonGift;
			}
		}
		
		if (diff["powerups"] != null)
		{
			ParsePowerups(diff["powerups"] as IDictionary);
		}

		int lifetime_tournaments = diff.Contains("lifetime_tournaments") ? int.Parse(diff["lifetime_tournaments"].ToString()) : 0;
		if (lifetime_tournaments > lifetimeTournaments)
			lifetimeTournaments = lifetime_tournaments;
		
		if (diff.Contains("second_jackpot") && int.Parse(diff["second_jackpot"].ToString()) > 0)
		{
			twoJackpotWedges = int.Parse(diff["second_jackpot"].ToString());
		}
		
		UpgradePlayerEconVersion();

		this.SetLastMoreGamesFromDiff(diff);
		
		try
		{
			NotificationCenter.DefaultCenter.PostNotification(null, "OnServerDataReceived");
		}
		catch(System.Exception ex)
		{
			D.LogClientError("PlayerProperties.Update : " + ex.Message + ", " + ex.StackTrace);
		}
	}

	public bool ReceivedHDGift()
	{
		if (receivedHDAward)
		{
			receivedHDAward = false;
			return true;
		}
		return false;
	}
	
	public void SaveWheelSpins(int spins, System.DateTime lastSpin)
	{
		last_wheel_spin = lastSpin;
		wheel_spins = spins;
	}

	public void SaveJackpotWedgePurchase(int binary)
	{
		twoJackpotWedges = binary;
	}
	
	public void SaveTreasuresFromServer(int newChances)
	{
		treasure_chances += newChances;
	}

	public void SaveTreasures(System.DateTime lastTreasure, int numChances, int[] values, int[] states)
	{
		last_treasure = lastTreasure;
		treasure_chances = numChances;
		chest_values = values;
		chest_states = states;
	}

	void ParseChestValues()
	{
		chest_values = new int[9];
		chest_states = new int[9];
		IList chestValues = Json.Deserialize(PlayerPrefs.GetString("treasure_chest_values", "[]")) as IList;
		IList chestStates = Json.Deserialize(PlayerPrefs.GetString("treasure_chest_states", "[]")) as IList;

		if (chestValues.Count == 0 || (int)chestValues[0] <= 0)
		{
			for (int i = 0; i < 9; i++)
			{
				chest_values[i] = 0;
				chest_states[i] = 0;
			}
		}
		else
		{
			int count = 0;
			foreach (int value in chestValues)
			{
				int state = (int)chestStates[count];
				chest_values[count] = value;
				chest_states[count] = state;
				++count;
			}
		}
	}

	private Dictionary<string, decimal> _machineTotals = new Dictionary<string, decimal>();
	
	public void AddWinningToMachine(string machineName, decimal amount)
	{
		if(MachineTotals.ContainsKey(machineName))
		{
			MachineTotals[machineName] = MachineTotals[machineName] + amount;
		}
		else
		{
			MachineTotals.Add(machineName, amount);
		}
	}

	void ParseMachineTotals()
	{
		this._machineTotals = new Dictionary<string, decimal>();
		if (PlayerPrefs.HasKey("player_machine_totals"))
		{
			Dictionary<string, object> fetched = Json.Deserialize(PlayerPrefs.GetString("player_machine_totals")) as Dictionary<string, object>;
			if (fetched == null)
				return ;
			foreach(var pair in fetched)
			{
				this._machineTotals.Add(pair.Key, decimal.Parse(pair.Value.ToString(), NumberStyles.Any));
			}
		}
		else if (PlayerPrefs.HasKey("totalwon_" + LevelManager.Instance.levels[0].levelName))
		{
			// Old key structure
			foreach(LevelDefinition definition in LevelManager.Instance.levels)
			{
				this._machineTotals.Add(definition.levelName, decimal.Parse(PlayerPrefs.GetFloat("totalwon_" + definition.levelName).ToString(), NumberStyles.Any));
				PlayerPrefs.DeleteKey("totalwon_" + definition.levelName);
			}
		}
		else
		{
			foreach(LevelDefinition levelDef in LevelManager.Instance.levels)
			{
				this._machineTotals.Add(levelDef.levelName, 0);
			}
		}
	}
	
	public void IncreaseQueensFavorLevel()
	{
		queensFavorLevel++;
	}

	void ParsePowerups(IDictionary diff)
	{
		powerups = new Dictionary<string, int>();
		
		if(diff == null)
			return;

		Dictionary<string, object> dif = diff as Dictionary<string, object>;
		foreach(KeyValuePair<string, object> powerup in dif)
		{
			powerups.Add(powerup.Key, int.Parse(powerup.Value.ToString()));
		}
	}

	public void RemovePowerup(string id)
	{
		if(powerups.ContainsKey(id))
		{
			powerups[id] = powerups[id] - 1;
		}
	}

	public void PurchasedPowerups(int amount)
	{
		AddPowerUps(amount);
	}

	void AddPowerUps(int amount)
	{
		IList powerUpSamples = pririto.storage.PowerItemsModel.GetSample(amount);
		foreach(string itemId in powerUpSamples)
		{
			if (powerups.ContainsKey(itemId))
			{
				int tmpCount = powerups[itemId];
				tmpCount++;
				powerups[itemId] = tmpCount;
			}
			else
			{
				powerups[itemId] = 1;
			}
		}
	}
	
	public int GetPowerupQuantity(string id)
	{
		if(!powerups.ContainsKey(id))
		{
			return 0;
		}
		return powerups[id];
	}

	public int GetPowerupTotalQuantity()
	{
		int sum = 0;
		foreach(var entry in powerups)
		{
			sum+=entry.Value;
		}
		return sum;
	}

	public Dictionary<string, Dictionary<string,object>> Scrapbooks
	{
		get{ return scrapbooks;}
	}
	public void AddScrapbook(string key, System.DateTime availableWhen)
	{
		scrapbooks[key] = new Dictionary<string, object>() {{ "available", availableWhen }, { "scraps", new List<int>() } };
		pririto.plugins.LocalNotificationsPlugin.PostNotification(pririto.plugins.NotificationType.NEW_SCRAPBOOK, availableWhen, "New Collection Available!", string.Empty);
	}

	public void AddScrapPiece(string scrapbookId, int piece)
	{
		if (!(Scrapbooks[scrapbookId]["scraps"] as IList).Contains(piece))
		{
			(Scrapbooks[scrapbookId]["scraps"] as IList).Add(piece);
		}
	}

	public string GetCurrentScrapbook()
	{
		IDictionary availables = GetAvailableScrapbooks();
		if (availables.Keys.Count == 0)
			return null;
		IEnumerator scraps = availables.Keys.GetEnumerator();
		scraps.MoveNext();
		string currentScrapbookId = scraps.Current as string;
		foreach(KeyValuePair<string, object> scrap in availables as Dictionary<string, object>)
		{
			Dictionary<string, object> scrapProperties = scrap.Value as Dictionary<string, object>;
			Dictionary<string, object> availableScrapProperties = availables[currentScrapbookId] as Dictionary<string, object>;

			if ((System.DateTime)scrapProperties["available"] > (System.DateTime)availableScrapProperties["available"])
			{
				currentScrapbookId = scrap.Key;
			}
		}
		return currentScrapbookId;
	}

	public System.TimeSpan GetRemainingTimeForScrapbook()
	{
		Dictionary<string, object> scrapbookProperties = Scrapbooks[GetCurrentScrapbook()];
		System.DateTime endDate = ((System.DateTime)scrapbookProperties["available"]).AddDays(7); //one week for scrapbook to finish
		return endDate - System.DateTime.UtcNow;
	}

	public List<int> GetPlayerScrapsForScrapbook(string id)
	{
		if ( scrapbooks.ContainsKey(id) )
		{
			return scrapbooks[id]["scraps"] as List<int>;
		}
		return null;
	}

	public IDictionary GetAvailableScrapbooks()
	{
		IDictionary availables = new Dictionary<string, object>();
		
		foreach (var scrapbook in scrapbooks)
		{
			if (System.DateTime.UtcNow > (System.DateTime)scrapbook.Value["available"])
			{
				availables.Add(scrapbook.Key, scrapbook.Value);
			}
		}
		return availables;
	}

	void ParseScrapbooks(IDictionary objects)
	{
		if(objects == null)
			return;
		scrapbooks = new Dictionary<string, Dictionary<string, object>>();
		foreach(KeyValuePair<string, object> scrapbook in objects as Dictionary<string, object>)
		{
			string scrapbook_id = scrapbook.Key;

			List<int> scraps = new List<int>();
			Dictionary<string, object> properties = new Dictionary<string, object>();
			System.DateTime available = System.DateTime.Parse((scrapbook.Value as IDictionary)["available"].ToString());
			properties.Add("scraps", scraps);
			properties.Add("available", available);

			IList items = (scrapbook.Value as IDictionary)["scraps"] as IList;
			foreach(object scrap in items)
			{
				(properties["scraps"] as List<int>).Add(int.Parse(scrap.ToString()));
			}

			scrapbooks[scrapbook_id] = properties;
		}
	}

	public Dictionary<int, System.DateTime> Eggs
	{
		get{return eggs;}
	}

	public void AddEgg()
	{
		int max_id = GetMaxId(eggs);
		max_id++;
		
		System.DateTime available = System.DateTime.UtcNow.AddSeconds(GetRandomSeconds());
		
		eggs.Add(max_id, available);
		pririto.plugins.LocalNotificationsPlugin.PostNotification(pririto.plugins.NotificationType.EGG_HATCH, available.AddSeconds(-10), null);
	}

	public int GetRandomSeconds()
	{
		int val =  86400;// 3600 * 24;
		val += (int)(UnityEngine.Random.value * (89000 * 2));
		return val;
	}

	public void RemoveEgg(int id)
	{
		if(eggs.ContainsKey(id))
		{
			eggs.Remove(id);
		}
	}

	int GetMaxId(Dictionary<int, System.DateTime> collect)
	{
		int max = 0;

		foreach(KeyValuePair<int, System.DateTime> entry in collect)
		{
			if(entry.Key > max)
			{
				max = entry.Key;
			}
		}
		return max;
	}

	void ParseEggs(IDictionary objects)
	{
		if(objects == null)
			return;
		eggs = new Dictionary<int, System.DateTime>();
		foreach(KeyValuePair<string, object> egg in objects as Dictionary<string, object>)
		{
			int egg_id = int.Parse(egg.Key);
			System.DateTime available = System.DateTime.Parse(egg.Value.ToString());
			eggs.Add(egg_id, available);
		}
	}

	void ParseLocations(IList locs)
	{
		locations = new List<string>();

		foreach(object loc in locs)
		{
			string id = loc.ToString();
			locations.Add(id);
		}
	}

	void ParseMachineScores(string jsonString)
	{
		if(machine_scores == null || machine_scores.Keys.Count == 0)
		{
			machine_scores = new Dictionary<string, Dictionary<string, int>>();
		}
		Dictionary<string, object> ms = Json.Deserialize(jsonString) as Dictionary<string, object>;

		if(ms == null)
			return;

		foreach(KeyValuePair<string, object> pair in ms)
		{
			int level = int.Parse((pair.Value as Dictionary<string, object>)["level"].ToString());
			int xp = int.Parse((pair.Value as Dictionary<string, object>)["xp"].ToString());
			if(!machine_scores.ContainsKey(pair.Key))
			{
				machine_scores.Add(pair.Key, new Dictionary<string, int>(){{"level", level},{"xp", xp}});
			}
			else
			{
				if (level > machine_scores[pair.Key]["level"])
				{
					machine_scores[pair.Key] = new Dictionary<string, int>(){{"level", level},{"xp", xp}};
				}
			}
		}
	}

	public void SetMachineScore(string machineId, int level, int xp)
	{
		if(machine_scores.ContainsKey(machineId))
		{
			machine_scores[machineId]["level"] = level;
			machine_scores[machineId]["xp"] = xp;
		}
		else
		{
			machine_scores.Add(machineId,
				                 new Dictionary<string, int>() { {"level", level}, {"xp", xp} }
			);
		}
	}

	public int GetMachineScoreLevel(string machineId)
	{
		if(!machine_scores.ContainsKey(machineId))
		{
			return MachineLeveling.DEFAULT_LEVEL;
		}

		return machine_scores[machineId]["level"];
	}

	public int GetMachineScoreXP(string machineId)
	{
		if(!machine_scores.ContainsKey(machineId))
		{
			return MachineLeveling.DEFAULT_XP;
		}
		
		return machine_scores[machineId]["xp"];
	}

	public decimal GetBibleJackpotAmount(string machineId)
	{
		if(!machine_jackpots.ContainsKey(machineId))
		{
			return BibleJackpot.DEFAULT_AMOUNT;
		}
		
		return machine_jackpots[machineId]["amount"];
	}
	public decimal GetBibleJackpotBibles(string machineId)
	{
		if(!machine_jackpots.ContainsKey(machineId))
		{
			return BibleJackpot.DEFAULT_BIBLES;
		}
		
		return machine_jackpots[machineId]["biblesno"];
	}

	public void SetBibleJackpot(string machineId, decimal amount, decimal biblesNo)
	{
		if(machine_jackpots.ContainsKey(machineId))
		{
			machine_jackpots[machineId]["amount"] = amount;
			machine_jackpots[machineId]["biblesno"] = biblesNo;
		}
		else
		{
			machine_jackpots.Add(machineId,
			               new Dictionary<string, decimal>() { {"amount", amount}, {"biblesno", biblesNo} }
			               );
		}
	}

	private void ParseBibleJackpots(string jsonString)
	{
		if(machine_jackpots == null || machine_jackpots.Keys.Count == 0)
		{
			machine_jackpots = new Dictionary<string, Dictionary<string, decimal>>();
		}
		Dictionary<string, object> ms = Json.Deserialize(jsonString) as Dictionary<string, object>;
		
		if(ms == null)
			return;
		
		foreach(KeyValuePair<string, object> pair in ms)
		{
			decimal amount = decimal.Parse((pair.Value as Dictionary<string, object>)["amount"].ToString());
			decimal biblesno = decimal.Parse((pair.Value as Dictionary<string, object>)["biblesno"].ToString());
			if(!machine_jackpots.ContainsKey(pair.Key))
			{
				machine_jackpots.Add(pair.Key, new Dictionary<string, decimal>(){{"amount", amount},{"biblesno", biblesno}});
			}
			else
			{
				if (amount > machine_jackpots[pair.Key]["amount"])
				{
					machine_jackpots[pair.Key] = new Dictionary<string, decimal>(){{"amount", amount},{"biblesno", biblesno}};
				}
			}
		}
	}
	public string profile_name
	{
		get
		{
			return _profile_name;
		}
		set
		{
			bool different = _profile_name != value;
			_profile_name = value;
			if(different)
				Save();
		}
	}

	public List<string> Locations
	{
		get
		{
			return locations;
		}
		set
		{
			locations = value;
		}
	}

	public bool JustOOC { get { 
			bool ret = justOOC;
			justOOC = false;
			return ret;
		} }

	#region private methods
	void CreateNew()
	{
		coins = Economy.initialCoins;
		queensFavorLevel = 1;
		keys = Economy.initialKeys;
		powerups = new Dictionary<string, int>();
		locations = new List<string>();
		machine_scores = new Dictionary<string, Dictionary<string, int>>();
		scrapbooks = new Dictionary<string, Dictionary<string, object>>();
		eggs = new Dictionary<int, System.DateTime>();
		if(App.Config.gameName == "Slots Heaven")
		{
			AddEgg();
		}
		freeEgg = 0;

		wheel_spins = 0;
		last_wheel_spin = System.DateTime.UtcNow.AddDays(-1);
		twoJackpotWedges = 0;
		last_treasure = System.DateTime.UtcNow.AddDays(-1);
		treasure_chances = 0;
		chest_values = new int[9];
		chest_states = new int[9];
		for (int i = 0; i < 9; i++)
		{
			chest_values[i] = 0;
			chest_states[i] = 0;
		}
		_profile_name = "Player";
		profile_avatar_id = 0;
		machine_jackpots = new Dictionary<string, Dictionary<string, decimal>>();
		lifetimeTournaments = 0;
	}

	void LoadFromLocal()
	{
		last_treasure = System.DateTime.Parse(PlayerPrefs.GetString("player_last_treasure", System.DateTime.UtcNow.ToString()));
		treasure_chances = PlayerPrefs.GetInt("player_treasure_chances", 0);
		ParseChestValues();

		wheel_spins = PlayerPrefs.GetInt("player_wheel_spins", 0);
		last_wheel_spin = System.DateTime.Parse(PlayerPrefs.GetString("player_last_wheel_spin", System.DateTime.UtcNow.ToString()));
		twoJackpotWedges = PlayerPrefs.GetInt("second_jackpot", 0);
		
		coins = PlayerPrefs.GetInt("player_coins", 0);
		keys = PlayerPrefs.GetInt("player_keys", 0);
		ParsePowerups(Json.Deserialize(PlayerPrefs.GetString("player_powerups", "{}")) as IDictionary);
		ParseScrapbooks(Json.Deserialize(PlayerPrefs.GetString("player_scrapbooks", "{}")) as IDictionary);
		ParseEggs(Json.Deserialize(PlayerPrefs.GetString("player_eggs", "{}")) as IDictionary);
		freeEgg = PlayerPrefs.GetInt("player_free_egg", 0);
		_profile_name = PlayerPrefs.GetString("player_profile_name", "Player");
		profile_avatar_id = PlayerPrefs.GetInt("player_profile_avatar_id", 0);
		ParseLocations(Json.Deserialize(PlayerPrefs.GetString("player_locations", "[]")) as IList);
		ParseMachineScores(PlayerPrefs.GetString("player_machine_scores", "{}"));
		ParseBibleJackpots(PlayerPrefs.GetString("player_bible_jackpot", "{}"));
		queensFavorLevel = PlayerPrefs.GetInt("queensFavorLevel", 1);
		SeasonGift = PlayerPrefs.GetInt("player_season_gift", 1);
		lifetimeTournaments = PlayerPrefs.GetInt("player_lifetime_tournaments", 0);
		ParseMachineTotals();

		UpgradePlayerEconVersion();
		this.LoadLastMoreGamesFromLocal();
	}
	#endregion

	public void Save()
	{
		PlayerPrefs.SetInt("player_coins", coins);
		PlayerPrefs.SetInt("player_keys", keys);
		PlayerPrefs.SetString("player_locations", Json.Serialize(locations));
		PlayerPrefs.SetString("player_powerups", Json.Serialize(powerups));
		PlayerPrefs.SetInt("queensFavorLevel", queensFavorLevel);
		PlayerPrefs.SetString("player_last_treasure", last_treasure.ToString());
		PlayerPrefs.SetInt("player_treasure_chances", treasure_chances);
		PlayerPrefs.SetString("treasure_chest_values", Json.Serialize(chest_values));
		PlayerPrefs.SetString("treasure_chest_states", Json.Serialize(chest_states));
		PlayerPrefs.SetInt("player_wheel_spins", wheel_spins);
		PlayerPrefs.SetString("player_last_wheel_spin", last_wheel_spin.ToString());
		PlayerPrefs.SetInt("second_jackpot", twoJackpotWedges);
		PlayerPrefs.SetString("player_scrapbooks", Json.Serialize(Scrapbooks));
		PlayerPrefs.SetString("player_eggs", Json.Serialize(Eggs));
		PlayerPrefs.SetInt("player_free_egg", freeEgg);
		PlayerPrefs.SetString("player_profile_name", profile_name);
		PlayerPrefs.SetInt("player_profile_avatar_id", profile_avatar_id);
		PlayerPrefs.SetString("player_machine_scores", Json.Serialize(machine_scores));
		PlayerPrefs.SetString("player_bible_jackpot", Json.Serialize(machine_jackpots));
		PlayerPrefs.SetInt("player_season_gift", SeasonGift);
		PlayerPrefs.SetInt("player_lifetime_tournaments", lifetimeTournaments);
		PlayerPrefs.SetString("player_machine_totals", Json.Serialize(MachineTotals));

		this.SaveLastMoreGamesToLocal();
		PlayerPrefs.Save ();
	}

	public int LifetimeTournaments
	{
		get { return this.lifetimeTournaments; }
		set { this.lifetimeTournaments = value; }
	}
	public int lifetimeTournaments = 0;

	public Dictionary<string, decimal> MachineTotals
	{
		get { return this._machineTotals; }
		set { this._machineTotals = value; }
	}
	
	public void UpgradePlayerEconVersion()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites)
		{
			if (keys < Economy.favoritesEcon150ScaleVersion)
			{
				App.Player.SetCredits(App.Player.credits * 150);
				keys = Economy.favoritesEcon150ScaleVersion;
			}		
		}
	}

	public System.DateTime last_more_games_bonus = pririto.storage.JsonDictionary.UnixTimeZero;

	private static void EditorLog(string s)
	{
		#if UNITY_EDITOR
		Debug.Log(s);
		#endif
	}

	private void SetLastMoreGamesFromDiff(IDictionary diff)
	{
		EditorLog(">> SETTING LAST MORE GAMES FROM DIFF...");
		if (last_more_games_bonus == pririto.storage.JsonDictionary.UnixTimeZero)
		{
			if (diff.Contains(last_more_games_key))
			{
				EditorLog(diff[last_more_games_key].ToString());
				this.last_more_games_bonus = System.DateTime.Parse(diff[last_more_games_key].ToString());
			}
			else
			{ EditorLog("...NOPE...");
				this.last_more_games_bonus = System.DateTime.UtcNow.AddSeconds(-86400d);
			}
		}
		EditorLog("<< " + last_more_games_bonus.ToString());
	}

	private void SaveLastMoreGamesToLocal()
	{
		// Memo: NEVER OVERWRITE last_more_games_bonus with MinValue here
		PlayerPrefs.SetString(last_more_games_key, this.last_more_games_bonus.ToString());
	}
	
	private void LoadLastMoreGamesFromLocal()
	{
		if (PlayerPrefs.HasKey(last_more_games_key))
		{
			this.last_more_games_bonus = System.DateTime.Parse(PlayerPrefs.GetString(last_more_games_key));
		}
	}

	public void ResetLastMoreGames() {
		this.last_more_games_bonus = pririto.storage.JsonDictionary.UnixTimeZero;
		this.SaveLastMoreGamesToLocal ();
	}

	#endregion
}

public class SoftSaved : System.Attribute
{
	public string serializedName;
	public SoftSaved(string serializedName)
	{
		this.serializedName = serializedName;
	}
}
