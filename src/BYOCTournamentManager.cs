/*
 * Runs simulated slot tournaments in which the player competes against generated bots, and keeps
 * them across sessions. The singleton manager does its work once a second in Update. Each tick it
 * checks for a clock rollback, lets each active tournament catch up its simulated seconds and bot
 * plays, retires at most one expired tournament, and starts at most one missing tournament from
 * the definitions. Definitions are parsed from positional JSON arrays into BYOCTournamentDef
 * objects, which build tournaments aligned to fixed cycles counted from midnight. Active
 * tournaments are held both in a list and in a dictionary keyed by each of their machine names,
 * and every add or remove must update both. Player spins feed score and prize through playRound,
 * and storeData and init persist everything to PlayerPrefs as JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Scene singleton that owns every tournament; Start calls init, and storeData does nothing until
/// init has completed.
/// </summary>
[RequireComponent (typeof (BYOCTournamentManager))]
public class BYOCTournamentManager : MonoSingleton<BYOCTournamentManager> 
{
	/// <summary>
	/// Stops init from loading twice; resetData clears it so init runs again.
	/// </summary>
	private bool initialized = false;

	// string to pass to playerprefs 
	private string prefkey = "BYOCTournamentData";
	/// <summary>
	/// init loads saved data only when both this key and prefkey exist, but storeData sets this
	/// flag only when the finished list is non-empty, and resetData deletes prefkey alone.
	/// </summary>
	private string has_tournaments_saved = "BYOC_has_data";
	/// <summary>
	/// Countdown in seconds; Update does its work when this reaches zero and then sets it back to
	/// one second.
	/// </summary>
	private float timeToUpdate = 1.0f;
	
    #region Members ...................................................................................
	/// <summary>
	/// Throttles storeData to one write per 5 seconds; because it starts at construction time,
	/// saves in the first 5 seconds are skipped.
	/// </summary>
	public DateTime lastSaved = DateTime.Now;
	private List<BYOCTournamentDef> tourneyDefs = new List<BYOCTournamentDef>();
	/// <summary>
	/// Maps each machine name to the tournament that uses it; Dictionary.Add throws on a duplicate
	/// key, so two active tournaments cannot share a machine name.
	/// </summary>
	private Dictionary<string, BYOCTournament> activeTourneys = new Dictionary<string, BYOCTournament>();
	/// <summary>
	/// One entry per active tournament; its first entry is the one used for clock-rollback
	/// detection.
	/// </summary>
	private List<BYOCTournament> activeTourneysList = new List<BYOCTournament>();
	/// <summary>
	/// Ended tournaments in which the player placed for a payout, kept until clearFinishedTourney
	/// removes them.
	/// </summary>
	private List<BYOCTournament> finishedTourneys = new List<BYOCTournament>();
	#endregion

	#region Initialization ............................................................................
	void Start()
	{
		init();
	}
	#endregion

	void Update()
	{
		// Any leftover below zero is dropped when the countdown is reset, so a long frame still
		// yields a single tick.
		timeToUpdate -= Time.deltaTime;
		if (timeToUpdate > 0) {
			return;
		}

		// detect player cheat of system time
		if (activeTourneysList.Count > 0 && activeTourneysList[0].detectTimeCheat()) {
			activeTourneys.Clear();
			activeTourneysList.Clear();
		}

		// performTime must come before runBots, because it queues the plays that runBots then
		// executes.
		foreach (BYOCTournament t in activeTourneysList) {
			t.performTime();
			t.runBots();
		}

		// remove finished tournaments 
		BYOCTournament finished = null;
		// Stops at the first tournament whose end time has passed, so several expired tournaments
		// are retired over successive ticks.
		foreach (BYOCTournament t in activeTourneysList) {
			if (t.timeEnd.CompareTo(DateTime.Now) < 0) {
				finished = t;
				break;
			}
		}
		if (finished != null) {
			foreach (String slot in finished.machineList) {
				activeTourneys.Remove(slot);
			}
			activeTourneysList.Remove(finished);
			// The payout is judged at removal time, and a tournament that pays the player nothing
			// is dropped entirely.
			if (finished.getPlayerPayout() > 0) {
				finishedTourneys.Add(finished);
			}
		}

		// if applicable,  create new tourneys as needed 
		if (activeTourneysList.Count < tourneyDefs.Count) {
			foreach (BYOCTournamentDef def in tourneyDefs) {
				bool canSkip = false;
				foreach (BYOCTournament t in activeTourneysList) {
					canSkip |= (def.name == t.name);
				}
				if (!canSkip) {
					BYOCTournament t = def.createTourney();
					activeTourneysList.Add(t);
					foreach (String slot in t.machineList) {
						activeTourneys.Add(slot, t);
					}
					break;
				}
			}
		}

		timeToUpdate = 1.0f;
	}

	// intialize 
	private void init()
	{
		// do not want to init twice. 
		if (initialized) {
			return;
		}

		// Saved layout is a JSON array of two arrays, active tournaments then finished ones, each
		// entry being a serialize() dictionary.
		if (PlayerPrefs.HasKey(prefkey) && PlayerPrefs.HasKey(has_tournaments_saved)) {
			string data = PlayerPrefs.GetString(prefkey);
			
			// The casts depend on MiniJSON returning arrays as List<object> and objects as
			// Dictionary<string, object>.
			List<object> objs = (List<object>)Json.Deserialize(data);
			List<object> active = (List<object>)objs[0];
			List<object> finished = (List<object>)objs[1];
			
			foreach (Dictionary<string, object> tdata in active) {
				BYOCTournament t = new BYOCTournament(tdata);
				activeTourneysList.Add(t);
				foreach (String slot in t.machineList) {
					activeTourneys.Add(slot, t);
				}
			}
			foreach (Dictionary<string, object> tdata in finished) {
				BYOCTournament t = new BYOCTournament(tdata);
				finishedTourneys.Add(t);
			}
		}

		// load up the tournament definitions.  
		loadTourneyDefs();

		initialized = true;
	}

	/// <summary>
	/// Wipes the stored string and all in-memory tournaments, then reruns init; with prefkey gone
	/// nothing is loaded, and Update later recreates active tournaments from the definitions.
	/// </summary>
	public void resetData()
	{
		PlayerPrefs.DeleteKey(prefkey);
		activeTourneys.Clear();
		activeTourneysList.Clear();
		finishedTourneys.Clear();
		initialized = false;
		init();
	}

	#region Tournaments ...............................................................................
	// State manager will call these  as needed for save/load 
	public void storeData()
	{
		if (!this.initialized) {
			return;
		}
		
		// no need to store empty data 
		if (activeTourneysList.Count < 1) {
			return;
		}

		// only save if it's been a few seconds since last save !!!
		// that's why this storeData() is called all the time on certain actions!!!
		if (DateTime.Now.Subtract(lastSaved).TotalSeconds < 5) {
			return;
		}

		List<object> objs = new List<object>();
		List<object> active = new List<object>();
		List<object> finished = new List<object>();
		objs.Add(active);
		objs.Add(finished);

		foreach (BYOCTournament t in activeTourneysList) {
			active.Add(t.serialize());
		}

		foreach (BYOCTournament t in finishedTourneys) {
			finished.Add(t.serialize());
		}

		string str = Json.Serialize(objs);
		PlayerPrefs.SetString(prefkey, str);
		
		if (finished.Count > 0) {
			PlayerPrefs.SetInt(has_tournaments_saved, 1);
		}

		lastSaved = DateTime.Now;
	}

	// temporary hardcoded definitions
	public void loadTourneyDefs()
	{
		// Cleared first so that repeated calls do not stack duplicate definitions.
		if (tourneyDefs.Count > 0) {
			tourneyDefs.Clear();
		}

		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites) {
			// doorknobs can get in small ones, duration (seconds) and start offset (minutes)
			BYOCTournamentDef def = new BYOCTournamentDef();
			// Fields follow the loadJSON order: name, duration in seconds, start offset in
			// minutes, machine names, initial prize, starting bots low and high, bot play
			// interval, drop-out chance, new-bot interval, new-bot base low and high, and new-bot
			// range; here that is 1200-second rounds at offset 0 with a 500 prize and 15 to 30
			// starting bots.
			def.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"KittyGlitz\",\"CleopatrasFortune\",\"UnicornLegends\",\"LadyOfRio\",\"MayanRevenge\",\"SultansStory\"],500,15,30,5,1,25,1,2,3]");
			tourneyDefs.Add(def);
			def = new BYOCTournamentDef();

			def.loadJSON("[\"Jupiter Five Tournament\",2100,2,[\"WolfWild\",\"GemFortune\",\"HerosJourney\",\"FatherOfTheGods\",\"RockCity\"],1500,25,45,5,1,25,1,4,4]");
			tourneyDefs.Add(def);
			def = new BYOCTournamentDef();

			def.loadJSON("[\"Red Admiral Tournament\",3600,10,[\"FruitSlots\",\"MoneyExpress\",\"FreakinRich\",\"LuckyWheel\",\"DucksFortune\",\"WhiteWhalesWinnings\"],3500,30,55,5,1,30,1,5,6]");
			tourneyDefs.Add(def);
		}

		if (SlotsApp.getGame() == SlotsApp.GameNames.Shakespeare) {
			BYOCTournamentDef def = new BYOCTournamentDef();
			def.loadJSON("[\"The Queen's Grand Tournament\",1200,0,[\"Hamlet\",\"Midsummer\",\"TamingOfTheShrew\",\"Tempest\"],500,25,35,5,1,10,1,3,3]");
			tourneyDefs.Add(def);
			def = new BYOCTournamentDef();
			
			def.loadJSON("[\"The Three Witches' Tournament\",2100,2,[\"Maan\",\"Othello\",\"TwelfthNight\",\"RichardIII\"],1500,40,60,5,1,20,1,4,4]");
			tourneyDefs.Add(def);
			def = new BYOCTournamentDef();
			
			def.loadJSON("[\"The Fairies' Jubilee Tournament\",3600,10,[\"Macbeth\",\"RomeoAndJuliet\",\"Caesar\",\"HenryV\"],3500,50,80,5,1,25,1,4,5]");
			tourneyDefs.Add(def);
		}

		// A second set of definitions that depends on the configured path name as well as the
		// game.
		switch (App.Config.gamePathName) {
			case "NoLimit":
				if (SlotsApp.getGame() == SlotsApp.GameNames.Umbrella) {
					// doorknobs can get in small ones, duration (seconds) and start offset (minutes)
					BYOCTournamentDef def = new BYOCTournamentDef();
					def.loadJSON("[\"Nebula Tournament\",600,0,[\"LuckyCats\",\"HollywoodGlamour\",\"LadyGodiva\",\"SirenSong\",\"RajasHarem\",\"ZooTrip\",\"LadyOfRio\",\"Midsummer\"],500,15,30,5,1,15,1,3,4]");
					tourneyDefs.Add(def);
					def = new BYOCTournamentDef();
					
					def.loadJSON("[\"Virgo Stellar Tournament\",900,2,[\"Elves\",\"CleopatrasFortune\",\"LittleRedRidingHood\",\"DiaMuertos\",\"ArabianNights\",\"WizardOfOz\",\"TwelfthNight\",\"SultansStory\"],1500,25,45,5,1,20,1,4,3]");
					tourneyDefs.Add(def);
					def = new BYOCTournamentDef();
					
					def.loadJSON("[\"Andromeda Tournament\",1200,10,[\"RockCity\",\"RomeoAndJuliet\",\"UnicornLegends\",\"HotCash\",\"RevolutionaryWar\",\"RobinHood\",\"Monuments\",\"HenryV\"],3500,30,55,5,1,25,2,4,4]");
					tourneyDefs.Add(def);
				}
				break;
			default:
				break;
		}

	}

	// for given machine, this is called on a spin 
	public BYOCTournament getTournamentForMachine(String machineName)
	{
		// Needed because Dictionary.ContainsKey throws on a null key.
		if (machineName == null) {
			return null;
		}
		if (activeTourneys.ContainsKey(machineName)) {
			return activeTourneys[machineName];
		}
		return null;
	}

	/// <summary>
	/// Returns the live list itself, so a change made by a caller changes the manager's state.
	/// </summary>
	public List<BYOCTournament> getTournamentList()
	{
		return activeTourneysList;
	}

	/// <summary>
	/// Routed by the current level name; the player's score rises by the win, and the prize by 0.1%
	/// of the spend, so spending 1000 adds 1.
	/// </summary>
	public void playRound(decimal spent, decimal won)
	{
		if (!activeTourneys.ContainsKey(LevelManager.currentLevelName)) {
			return;
		}
		BYOCTournament t = activeTourneys[LevelManager.currentLevelName];
		t.playerScore += won;
		t.incPrize(spent);
	}

	public List<BYOCTournament> getFinishedTourneys()
	{
		return finishedTourneys;
	}

	public void clearFinishedTourney(BYOCTournament t)
	{
		finishedTourneys.Remove(t);
	}
	#endregion  Tournaments 

}

/// <summary>
/// Template for a recurring tournament; each active tournament is built from one definition through
/// createTourney.
/// </summary>
public class BYOCTournamentDef 
{
	public String name = "Tournament";
	public int durationSeconds = 3600;
	public int cycleStartOffset = 0;
	public List<String> machineList = new List<String>();
	public decimal initialPrize = 0;
	public int initialBotCountLow = 20;
	public int initialBotCountHigh = 30;
	public decimal botPlayRate = 5;
	public decimal botDropOutChance = 3;
	public decimal newBotCreateRate = 5;
	public int newBotCreateBaseLow = 1;
	public int newBotCreateBaseHigh = 3;
	public int newBotCreateRange = 2;

	/// <summary>
	/// Reads the positional array in a fixed order; numbers go through ToString so any numeric type
	/// the parser yields can be parsed. Machine names are appended without clearing, so loading
	/// twice into one definition accumulates names.
	/// </summary>
	public void loadJSON(String defstr)
	{
		IList<object> fields = (IList<object>)Json.Deserialize(defstr);
		int index = 0;
		name = fields[index++].ToString();
		durationSeconds = Int32.Parse(fields[index++].ToString());
		cycleStartOffset = Int32.Parse(fields[index++].ToString());
		// array  list of machine names 
		IList<object> machines = (IList<object>)fields[index++];
		foreach (String s in machines) {
			machineList.Add(s);
		}
		initialPrize = decimal.Parse(fields[index++].ToString());
		initialBotCountLow = Int32.Parse(fields[index++].ToString());
		initialBotCountHigh = Int32.Parse(fields[index++].ToString());
		botPlayRate = decimal.Parse(fields[index++].ToString());
		botDropOutChance = decimal.Parse(fields[index++].ToString());
		newBotCreateRate = decimal.Parse(fields[index++].ToString());
		newBotCreateBaseLow = Int32.Parse(fields[index++].ToString());
		newBotCreateBaseHigh = Int32.Parse(fields[index++].ToString());
		newBotCreateRange = Int32.Parse(fields[index++].ToString());
	}

	public BYOCTournament createTourney()
	{
		BYOCTournament t = new BYOCTournament();
		t.name = name;
		t.machineList.AddRange(this.machineList);
		t.prize = initialPrize;

		int startBots = RandomSet.singleInRange(initialBotCountLow, initialBotCountHigh);
		// Runs startBots times, and each addBot also raises totalPlayers from its starting value
		// of 1.
		while (--startBots >= 0) {
			t.addBot();
		}

		t.botPlayRate = botPlayRate;
		t.botDropOutChance = botDropOutChance;
		t.newBotInterval = newBotCreateRate;
		t.newBotCountBase = RandomSet.singleInRange(newBotCreateBaseLow, newBotCreateBaseHigh);
		t.newBotCountRange = newBotCreateRange;
		DateTime now = DateTime.Now;

		// Start times: begin at midnight plus the start offset, then step forward 
		// by the duration until the most recent cycle start is reached. 
		DateTime recentHour = now.Subtract(now.TimeOfDay).AddMinutes(this.cycleStartOffset);

		while (now.Subtract(recentHour).TotalSeconds > this.durationSeconds) {
			recentHour = recentHour.AddSeconds(this.durationSeconds);
		}
		// produces consistant "X past hour" tournaments that always hold same times. 
		t.lastTimestamp = recentHour;
		// The end is the cycle end plus 5 extra seconds; in the example above that is 00:50:05.
		t.timeEnd = recentHour.AddSeconds(this.durationSeconds + 5);
		// Seconds from now back to the cycle start, negated and truncated to whole seconds; this
		// is -1020 in the example, and positive when the start lies in the future.
		t.secondsTilBotsPlay = (decimal)(int)(recentHour.Subtract(now).TotalSeconds);
		t.secondsTilNewBots = t.secondsTilBotsPlay + this.newBotCreateRate;

		return t; 
	}
}

/// <summary>
/// Live tournament state: its bots, the player's score, the prize pool and its countdowns, all
/// advanced by performTime and runBots.
/// </summary>
public class BYOCTournament 
{
	public String name = "TournamentName";
	public List<BYOCBot> botList = new List<BYOCBot>();
	public List<String> machineList = new List<String>();
	/// <summary>
	/// Starts at 1 for the player; runBots removes bots without lowering it, and the payout tier is
	/// chosen from it.
	/// </summary>
	public int totalPlayers = 1; 
	public DateTime lastTimestamp;
	public DateTime timeEnd;

	public decimal botPlayRate = 8;
	public decimal botDropOutChance = 3;
	public decimal newBotInterval = 100;
	public int newBotCountBase = 5;
	public int newBotCountRange = 5;
		
	public decimal secondsTilNewBots;
	public decimal secondsTilBotsPlay;
	/// <summary>
	/// Count of plays queued by performTime; runBots executes them and sets it back to zero.
	/// </summary>
	public int botsNeedToPlay;
	public decimal playerScore;
	public decimal prize;

	public BYOCTournament()
	{
	}

	public BYOCTournament(Dictionary<string, object> data)
	{
		deserialize(data);
	}

	public void addBot()
	{
		botList.Add(new BYOCBot());
		totalPlayers++;
	}

	public void incPrize(decimal spend)
	{
		prize += spend * 0.001m;
	}

	public bool detectTimeCheat()
	{
		// give player 10 seconds of wiggle room in case things are off. 
		if (DateTime.Now.Subtract(this.lastTimestamp).TotalSeconds < -10) {
			return true;
		}
		return false;
	}

	public void performTime()
	{
		// Whole seconds elapsed since the last catch-up; after the end time this is capped at
		// timeEnd, and once lastTimestamp is past timeEnd nothing more is simulated.
		int time = (int)DateTime.Now.Subtract(this.lastTimestamp).TotalSeconds;

		if (DateTime.Now.Subtract(this.timeEnd).TotalSeconds > 0) {
			time = (int)this.timeEnd.Subtract(this.lastTimestamp).TotalSeconds;
		}

		if (time <= 0) {
			return;
		}

		// Each pass simulates one second. With botPlayRate 5 and secondsTilBotsPlay 2, seven
		// seconds queue plays at seconds 2 and 7, leaving the countdown at 5.
		for(; time > 0; --time) {
			// bots play 
			if ((secondsTilBotsPlay -= 1) <= 0) {
				foreach (BYOCBot bot in botList) {
					bot.playsToMake++;
					botsNeedToPlay++;
				}
				// in case the "gestation period for a bots play" exceeds one second's worth of action, we miss those with <= 0, 
				// so we need to carry the math over into the next cycle (or holding pattern ) 
				secondsTilBotsPlay += botPlayRate;
			}

			// create new bots 
			if ((secondsTilNewBots -= 1) <= 0) {
				// Adds the base count plus a random extra between 0 and the range.
				for(int count = newBotCountBase + RandomSet.singleInRange(0, newBotCountRange); count > 0; --count) {
					addBot();
				}
				// again, the gestation period 
				secondsTilNewBots += newBotInterval;
			}
		}

		// Set even when the elapsed time was capped, so later calls after the end do nothing.
		lastTimestamp = DateTime.Now;
	}

	/// <summary>
	/// Does nothing unless performTime has queued plays since the last run.
	/// </summary>
	public void runBots()	// called once a second on update 
	{
		if (botsNeedToPlay <= 0) {
			return;
		}

		BYOCBot extra = null;
		foreach (BYOCBot bot in botList) {
			// Every bot still in play spends here, and all its queued plays run at once. Among the
			// dropped-out bots, the lowest scorer is kept as a candidate for removal.
			if (bot.behavior != 4) {
				// Each bot still playing runs all of its queued plays now, and its spend feeds the
				// prize. Among the dropped-out bots, the one with the lowest score is kept as the
				// candidate for removal.
				incPrize(bot.runBot(botDropOutChance));
			} else if (extra == null || extra.score > bot.score) {
				extra = bot;
			}
		}

		botsNeedToPlay = 0;
		// Sorts by descending score through BYOCBot.CompareTo, which the place lookups rely on.
		botList.Sort();
		// At most one dropped-out bot is removed per call, and only when it sits more than two
		// places below the player; with the player third, its index must be above 5.
		if (extra != null && botList.IndexOf(extra) > getPlayerPlace() + 2) { 
			botList.Remove(extra);
		}
	}

	public int getPlayerPlace()
	{
		// Place is 1 plus the number of bots with strictly higher scores, so a tie goes to the
		// player.
		int place = 1;

		foreach (BYOCBot bot in botList) {
			if (bot.score > playerScore) {
				place++;
			}
		}

		return place;
	}

	public decimal getPlayerPayout()
	{
		return getPayoutAtPlace(getPlayerPlace());
	}

	public double getSecondsLeft()
	{
		return timeEnd.Subtract(DateTime.Now).TotalSeconds;
	}


	/// <summary>
	/// Converts a leaderboard place, which counts the player, into a botList index by skipping one
	/// for places after the player's. With the player third, place 5 returns botList[3]. It expects
	/// botList to be in the order runBots leaves it.
	/// </summary>
	public BYOCBot getBotAtPlace(int place)
	{
		int playerPlace = getPlayerPlace();
		if (place > playerPlace) {	// for now, don't screw up player place 
			place--;
		}
		return botList[place - 1];
	}

	/// <summary>
	/// The number of paid places grows with the field: up to 100 players pay the top 10, up to 250
	/// pay the top 25, and beyond that the top 50.
	/// </summary>
	public decimal getPayoutAtPlace(int place)
	{
		// return payout in base bet 
		if (totalPlayers <= 100) {
			return getTop10Payout(place);
		} else if (totalPlayers <= 250) {
			return getTop25Payout(place);
		} else {
			return getTop50Payout(place);
		}
	}

	/// <summary>
	/// The shares add up to the whole pool (0.4 + 0.25 + 0.125 + 2×0.05 + 5×0.025 = 1), and each is
	/// truncated, so for a prize of 1234 first place gets 493.
	/// </summary>
	private decimal getTop10Payout(int place)
	{
		if (place == 1) {
			return Math.Truncate(prize * 0.400m);
		} else if (place == 2) {
			return Math.Truncate(prize * 0.250m);
		} else if (place == 3) {
			return Math.Truncate(prize * 0.125m);
		} else if (place <= 5) {
			return Math.Truncate(prize * 0.05m);
		} else if (place <= 10) {
			return Math.Truncate(prize * 0.025m);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Shares again total 1: 0.35 + 0.2 + 0.1 + 2×0.05 + 5×0.02 + 15×0.01.
	/// </summary>
	private decimal getTop25Payout(int place)
	{
		if (place == 1) {
			return Math.Truncate(prize * 0.350m);
		} else if (place == 2) {
			return Math.Truncate(prize * 0.200m);
		} else if (place == 3) {
			return Math.Truncate(prize * 0.100m);
		} else if (place <= 5) {
			return Math.Truncate(prize * 0.05m);
		} else if (place <= 10) {
			return Math.Truncate(prize * 0.020m);
		} else if (place <= 25) {
			return Math.Truncate(prize * 0.010m);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Shares total 1: 0.3 + 0.15 + 0.075 + 2×0.05 + 5×0.02 + 15×0.01 + 25×0.005.
	/// </summary>
	private decimal getTop50Payout(int place)
	{	
		if (place == 1) {
			return Math.Truncate(prize * 0.300m);
		} else if (place == 2) {
			return Math.Truncate(prize * 0.150m);
		} else if (place == 3) {
			return Math.Truncate(prize * 0.075m);
		} else if (place <= 5) {
			return Math.Truncate(prize * 0.05m);
		} else if (place <= 10) {
			return Math.Truncate(prize * 0.020m);
		} else if (place <= 25) {
			return Math.Truncate(prize * 0.010m);
		} else if (place <= 50) {
			return Math.Truncate(prize * 0.005m);
		} else {
			return 0;
		}
	}


	/// <summary>
	/// Decimals and dates are written as strings and counts as raw numbers, and the round trip
	/// through DateTime.Parse depends on the same culture being in effect at save and load. Bots
	/// are saved only as whole-number score strings, grouped by behavior, so fractional scores,
	/// queued plays and bot numbers are not kept.
	/// </summary>
	public Dictionary<string, object> serialize()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("n", name);
		data.Add("lt", lastTimestamp.ToString());
		data.Add("te", timeEnd.ToString());
		data.Add("stnb", secondsTilNewBots.ToString());
		data.Add("stbp", secondsTilBotsPlay.ToString());
		data.Add("ps", playerScore.ToString());
		data.Add("p", prize.ToString());
		data.Add("bpr", botPlayRate.ToString());
		data.Add("bdoc", botDropOutChance.ToString());
		data.Add("nbi", newBotInterval.ToString());
		data.Add("nbcb", newBotCountBase);
		data.Add("nbcr", newBotCountRange);
		data.Add("ml", machineList);
		data.Add("tp", totalPlayers);

		List<String> filterMinList = new List<String>();	// just do lame stuff like this 
		List<String> filterMidList = new List<String>();	
		List<String> filterMaxList = new List<String>();	
		List<String> filterRandomList = new List<String>();	
		List<String> filterDoneList = new List<String>();	
		List<String> filterLowList = new List<String>();	
		List<String> filterDoor1List = new List<String>();	
		List<String> filterDoor2List = new List<String>();	

		foreach (BYOCBot bot in botList) {
			// A behavior outside 0 to 7 matches no case, and that bot is not saved.
			switch (bot.behavior) {
				case 0:	
					filterMinList.Add(bot.score.ToString("0"));
					break;
				case 1:	
					filterMidList.Add(bot.score.ToString("0"));
					break;
				case 2:	
					filterMaxList.Add(bot.score.ToString("0"));
					break;
				case 3:	
					filterRandomList.Add(bot.score.ToString("0"));
					break;
				case 4:	
					filterDoneList.Add(bot.score.ToString("0"));
					break;
				case 5:	
					filterLowList.Add(bot.score.ToString("0"));
					break;
				case 6:	
					filterDoor1List.Add(bot.score.ToString("0"));
					break;
				case 7:	
					filterDoor2List.Add(bot.score.ToString("0"));
					break;
			}
		}

		data.Add("min", filterMinList);
		data.Add("mid", filterMidList);
		data.Add("max", filterMaxList);
		data.Add("rand", filterRandomList);
		data.Add("done", filterDoneList);
		data.Add("low", filterLowList);
		data.Add("dop", filterDoor1List);
		data.Add("dop2", filterDoor2List);

		return data;
	}

	/// <summary>
	/// Keys n through done must all be present, while low, dop and dop2 are optional. Bots are
	/// rebuilt in behavior-group order rather than score order, and Convert.ToInt32 accepts
	/// whatever numeric type the parser produced.
	/// </summary>
	public void deserialize(Dictionary<string, object> data)
	{
		name = data["n"].ToString();
		lastTimestamp = DateTime.Parse((String)data["lt"]);
		timeEnd = DateTime.Parse((String)data["te"]);
		secondsTilNewBots = decimal.Parse(data["stnb"].ToString());
		secondsTilBotsPlay = decimal.Parse(data["stbp"].ToString());
		playerScore = decimal.Parse((String)data["ps"]);
		prize = decimal.Parse((String)data["p"]);
		botPlayRate = decimal.Parse(data["bpr"].ToString());
		botDropOutChance = decimal.Parse(data["bdoc"].ToString());
		newBotInterval = decimal.Parse(data["nbi"].ToString());
		newBotCountBase = Convert.ToInt32(data["nbcb"]);
		newBotCountRange = Convert.ToInt32(data["nbcr"]);
		List<object> machines = (List<object>)data["ml"];
		foreach (String s in machines) {
			machineList.Add(s);
		}
		totalPlayers = Convert.ToInt32(data["tp"]);

		IList<object> filterMinList = (IList<object>)data["min"];
		IList<object> filterMidList = (IList<object>)data["mid"];
		IList<object> filterMaxList = (IList<object>)data["max"];
		IList<object> filterRandomList = (IList<object>)data["rand"];
		IList<object> filterDoneList = (IList<object>)data["done"];

		foreach (String s in filterMinList)	// :( 
		{
			botList.Add(new BYOCBot(decimal.Parse(s), 0));
		}

		foreach (String s in filterMidList)	// :( 
		{
			botList.Add(new BYOCBot(decimal.Parse(s), 1));
		}

		foreach (String s in filterMaxList)	// :( 
		{
			botList.Add(new BYOCBot(decimal.Parse(s), 2));
		}

		foreach (String s in filterRandomList)	// :( 
		{
			botList.Add(new BYOCBot(decimal.Parse(s), 3));
		}

		foreach (String s in filterDoneList)	// :( 
		{
			botList.Add(new BYOCBot(decimal.Parse(s), 4));
		}

		if (data.ContainsKey("low")) {
			IList<object> filterLowList = (IList<object>)data["low"];
			foreach (String s in filterLowList)	// :( 
			{
				botList.Add(new BYOCBot(decimal.Parse(s), 5));
			}
		}

		if (data.ContainsKey("dop")) {
			IList<object> filterDoor1List = (IList<object>)data["dop"];
			foreach (String s in filterDoor1List)	// :( 
			{
				botList.Add(new BYOCBot(decimal.Parse(s), 6));
			}
		}

		if (data.ContainsKey("dop2")) {
			IList<object> filterDoor2List = (IList<object>)data["dop2"];
			foreach (String s in filterDoor2List)	// :( 
			{
				botList.Add(new BYOCBot(decimal.Parse(s), 7));
			}
		}
	}
}

/// <summary>
/// Simulated rival; its CompareTo is reversed so that sorting puts higher scores first.
/// </summary>
public class BYOCBot : IComparable
{
	public decimal score;
	public int behavior;
	public int playsToMake;

	/// <summary>
	/// Taken from the static counter, which rises with every bot constructed across all tournaments
	/// and reloads.
	/// </summary>
	public int botNumber = 1;
	/// <summary>
	/// Every bet is multiplied by this line count, for both spend and score.
	/// </summary>
	public int lineCount = 30;

	public BYOCBot()
	{
		numBots++;
		this.botNumber = numBots;
		initRoller();
		// Mapping of the roll: above 89 gives 7, 60 to 89 gives 6, 39 to 59 gives 5, exactly 38
		// gives 3, 5 to 37 gives 1, and the rest give 0. Behavior 4 comes only from dropping out
		// in runBot.
		behavior = RandomSet.singleInRange(0, 99);
		if (behavior > 89) {
			behavior = 7;
		} else if (behavior > 59) {
			behavior = 6;
		} else if (behavior > 38) {
			behavior = 5;
		} else if (behavior > 37) {
			behavior = 3;
		} else if (behavior > 4) {
			behavior = 1;
		} else {
			behavior = 0;
		}
	}

	public BYOCBot(decimal score, int behavior)
	{
		numBots++;
		this.botNumber = numBots;
		initRoller();
		this.score = score;
		this.behavior = behavior;
	}

	/// <summary>
	/// Shared weighted roller whose keys are indices into winList, the list of payout multipliers
	/// per bet line.
	/// </summary>
	static RandomSet winRoller = null;
	static List<decimal> winList = new List<decimal>();

	static int numBots = 0;

	/// <summary>
	/// Builds the table once, on the first bot constructed. Both lists are filled in the same order
	/// so that roller key i matches winList[i], and the weights passed to add sum to 1000, with 580
	/// on the zero multiplier.
	/// </summary>
	static void initRoller()
	{
		if (winRoller == null) {
			winRoller = new RandomSet();
			winRoller.replacement = true;
			winList.Add(0);					winRoller.add(0, 580);
			winList.Add(0.1m);					winRoller.add(1, 60);
			winList.Add(0.2m);					winRoller.add(2, 50);
			winList.Add(0.3m);					winRoller.add(3, 40);
			winList.Add(0.4m);					winRoller.add(4, 40);
			winList.Add(0.5m);					winRoller.add(5, 30);
			winList.Add(0.6m);					winRoller.add(6, 30);
			winList.Add(0.7m);					winRoller.add(7, 20);
			winList.Add(0.8m);					winRoller.add(8, 20);
			winList.Add(0.9m);					winRoller.add(9, 15);
			winList.Add(1);						winRoller.add(10, 10);
			winList.Add(1.5m);					winRoller.add(11, 10);
			winList.Add(2);						winRoller.add(12, 10);
			winList.Add(2.5m);					winRoller.add(13, 10);
			winList.Add(3);						winRoller.add(14, 10);
			winList.Add(4);						winRoller.add(15, 10);
			winList.Add(5);						winRoller.add(16, 10);
			winList.Add(6);						winRoller.add(17, 10);
			winList.Add(8);						winRoller.add(18, 7);
			winList.Add(10);					winRoller.add(19, 6);
			winList.Add(12);					winRoller.add(20, 5);
			winList.Add(15);					winRoller.add(21, 5);
			winList.Add(20);					winRoller.add(22, 5);
			winList.Add(25);					winRoller.add(23, 3);
			winList.Add(30);					winRoller.add(24, 1);
			winList.Add(35);					winRoller.add(25, 1);
			winList.Add(40);					winRoller.add(26, 1);
			winList.Add(50);					winRoller.add(27, 1);
		}
	}
	
	/// <summary>
	/// Executes every queued play until none remain or the bot drops out; any plays still queued
	/// after a drop-out are not run. The bet size comes from the behavior: 0 uses 1, 1 the middle
	/// bet, 2 the top bet, 3 a random bet, 5 the quarter-point bet, and 6 and 7 the engine's
	/// current bet or twice it, all raised to at least the lowest bet.
	/// </summary>
	public decimal runBot(decimal dropch)	// return amount spent so the tournament can update prize money 
	{
		decimal spent = 0;

		while (this.behavior != 4 && playsToMake > 0) {
			int bet = this.behavior;
			decimal betVal = 1;
			if (bet == 1) {
				betVal = Economy.getBet(Economy.getBetCount() / 2);
			}
			if (bet == 2) {
				betVal = Economy.getBet(Economy.getBetCount() - 1);
			}
			if (bet == 3) {
				betVal = Economy.getBet(RandomSet.singleInRange(0, Economy.getBetCount() - 1));
			}
			if (bet == 5) {
				betVal = Economy.getBet(Economy.getBetCount() / 4);
			}
			if (bet == 6 && MonoSingletonSelfGenerating<SlotsEngine>.Instance != null) {
				betVal = MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection;
			}
			if (bet == 7 && MonoSingletonSelfGenerating<SlotsEngine>.Instance != null) {
				betVal = MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection * 2;
			}
			betVal = Math.Max(betVal, Economy.getBet(0));	// minimum bet upon spin.  Otherwise you get zerobets with linebet > 1 

			// With betVal 2 this spends 60, and a 1.5 multiplier then adds 90 to the score.
			spent += lineCount * betVal;		// multiple of number of lines 

			decimal won = winList[winRoller.roll(false)];
			score += won * betVal * lineCount;	// ties into a tournament at standard height and lines  

			// drop out 
			if (RandomSet.singleInRange(0, 9999) < (dropch * 100)) {
				behavior = 4;
			}

			playsToMake--;
		}

		return spent;
	}

	/// <summary>
	/// Reversed comparison: the bot with the higher score orders first, and equal scores compare as
	/// 0.
	/// </summary>
	public int CompareTo(object obj) {
		if (((BYOCBot)obj).score > this.score) {
			return 1;
		} else if (((BYOCBot)obj).score < this.score) {
			return -1;
		} else {
			return 0;
		}
	}

}
