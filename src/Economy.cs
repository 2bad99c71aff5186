/*
 * Holds the static economy state for several slot game variants: level, XP target, bet ladder,
 * level and periodic bonuses, a secret credit bonus and a weighted bonus wheel. initEcon picks a
 * variant from SlotsApp.getGame(), and for Umbrella also from App.Config.gamePathName. That
 * variant's init resets its fields and runs its gain-level routine once, so a fresh economy sits
 * at level 1. setLevel then replays gain-level steps one at a time, because many values such as
 * xpNeeded, the bet list and bonus floors are built up cumulatively. getBet and getBetCount serve
 * either the bet multipliers or the percentage list. The secret bonus contribution is kept in
 * PlayerPrefs as a decimal string.
 */
using System;
using System.Collections.Generic;
using pririto;
using UnityEngine;

public class Economy
{
	/// <summary>
	/// Set by initEcon before the variant init runs; setLevel reads it to decide whether it must
	/// initialize before stepping levels.
	/// </summary>
	public static bool initialized = false;

	/// <summary>
	/// Each gain-level routine adds exactly one; every variant init sets it to 0 and then calls its
	/// gain-level once, so right after initEcon it is 1.
	/// </summary>
	public static int currentLevel = 0;
	/// <summary>
	/// Per-variant meaning: some gain-level routines overwrite it from levelExpNeeded, others add
	/// to or double the previous value. The accumulating variants are only correct when every level
	/// from 1 up is replayed in order, which setLevel does.
	/// </summary>
	public static decimal xpNeeded = 0;
	/// <summary>
	/// Bet multipliers in ladder order; getBet scales an entry by the machine price. rubyPerSymbol
	/// reads this list by the same index as rubyMults, so bets needs at least as many entries as
	/// rubyMults.
	/// </summary>
	private static List<decimal> bets = new List<decimal>();
	/// <summary>
	/// Absolute bet amounts built by recalcPercentageBets; getPercentageBet returns them without
	/// machine-price scaling.
	/// </summary>
	private static List<decimal> percentageBets = new List<decimal>();

	public static int rubyPerSpin = 0;
	/// <summary>
	/// In the Pharaoh variant one entry is added each time a bet is added, so its count tracks
	/// bets.Count; in the SexySlots variant it keeps a single entry that is raised in place.
	/// </summary>
	private static List<decimal> rubyMults = new List<decimal>();
	/// <summary>
	/// Filled at the start of a level-up from the state before that level's changes, while
	/// maxRubyPerSymbol is filled after them, so the pair gives the before and after value for the
	/// same level.
	/// </summary>
	public static decimal lastMaxRubyPerSymbol = 0.00m;
	public static decimal maxRubyPerSymbol = 0.00m;

	public static int rubySymbolsPerSpinPercent = 0;
	public static int levelCreditBonus = 0;
	public static int levelCoinBonus = 0;
	public static int levelKeyBonus = 0;
	public static int levelPowerupBonus = 0;
	/// <summary>
	/// Seconds: 14400 is four hours. Variant inits set it again, and the Pharaoh idol timer lowers
	/// it step by step.
	/// </summary>
	public static int periodicCreditBonus = 400;
	public static int periodicIntervalSeconds = 14400;

	/// <summary>
	/// PlayerPrefs key holding the accumulated secret bonus contribution as a decimal string.
	/// </summary>
	static string prefkey = "SecretBonusContrib";
	/// <summary>
	/// Zero marks "not yet awarded": the first secret bonus calculation replaces it with a starting
	/// floor, and each later one raises it by a step.
	/// </summary>
	static decimal secretCreditBonusMin = 0;
	/// <summary>
	/// Level at which the next secret credit bonus is awarded; UpdateSecretGiftLevel compares
	/// currentLevel against it and then moves it forward.
	/// </summary>
	public static int nextSecretCreditBonusLevel = 0;
	/// <summary>
	/// Reflects only the most recent level-up, because UpdateSecretGiftLevel assigns it on every
	/// call.
	/// </summary>
	public static bool awardSecretCreditBonus = false;
	public static decimal secretCreditBonus = 0;

	public static int initialCredits = 600;
	public static int initialCoins = 0;
	public static int initialKeys = 10;
	public static int initialPowerups = 0;
	public static int keyDropRate = 2;
	public static int secretGiftCredits = 500;
	public static decimal xpThrottle = 0.117m;
	public static decimal machineXPThrottle = 0.087m;
	
	public static decimal level5GiftAmount = 2000;
	public static decimal independentMinigameValue = 1;
	
	public static int pinterestAward = 100;
	public static int clubIncentiveMultiplier = 1;
	public static int moreGamesAmountPerInstall = 20;

	/// <summary>
	/// Set by gain-level routines to whether that level added a bet.
	/// </summary>
	public static bool incMaxBet = false;
	public static bool mustDisplayMaxBetIncrease = true;
	
	private static int _currentBetTier = 0;
	/// <summary>
	/// Walks bets from index 0 while entries are at or below the selected bet and keeps the last
	/// such index, then scales that index's ruby multiplier. Example: bets [1,2,4], rubyMults
	/// [1,1.5,2], selection 3, idolRubyMult 1 gives index 1 and 3 × 1.5 × 1 × 30 = 135. A selection
	/// below bets[0] still uses index 0. The loop is bounded by rubyMults.Count and reads
	/// rubyMults[0], so rubyMults must hold at least one entry. Math.Round on a decimal rounds
	/// midpoints to the even neighbour.
	/// </summary>
	public static decimal rubyPerSymbol
	{
		get
		{
			int rubyMultIndex = 0;
			for (int i = 0; i < rubyMults.Count; ++i)
			{
				if (bets[i] <= SlotsEngine.Instance.betLevelSelection)
				{
					rubyMultIndex = i;
					continue;
				}
				break;
			}
			return Math.Round(SlotsEngine.Instance.betLevelSelection * rubyMults[rubyMultIndex] * idolRubyMult * 30);
		}
	}

	/// <summary>
	/// Clamps on write to the range 0 to 10: 15 is stored as 10 and -3 as 0.
	/// </summary>
	public static int currentBetTier
	{
		get	{return _currentBetTier; }
		// setBetArrayFromMachineLevels only takes its device-specific path when the tier is above
		// zero.
		set
		{
			_currentBetTier = value;
			if (_currentBetTier < 0)
				_currentBetTier = 0;
			if (_currentBetTier > 10)
				_currentBetTier = 10;
		}
	}

	/// <summary>
	/// These flags are reassigned during a level-up, often as the condition of an if, and report
	/// which rewards the level just granted.
	/// </summary>
	public static bool incRubyPerSpin = false;
	public static bool incRubyPerSymbol = false;
	public static bool incLevelCreditBonus = false;
	public static bool incLevelCreditAvalanche = false;
	public static bool incPeriodicBonus = false;
	public static bool giveSecretGift = false;
	
	// Fairy Tale
	public static bool doubleXP20Spins = false;
	public static bool doubleCredits = false;
	public static bool bonusGame = false;
	public static bool nextPurchase2X = false;

	// Sexy Slots
	private static decimal baseXpNeeded = 0;
	/// <summary>
	/// Running level credit amount in the SexySlots and Pharaoh variants; gain-level raises it and
	/// copies it into levelCreditBonus.
	/// </summary>
	private static int baseLevelCredits = 0;
	/// <summary>
	/// Grows by 150 on levels ending in 1 in the SexySlots variant and replaces levelCreditBonus on
	/// those levels only.
	/// </summary>
	private static int levelCreditAvalanche = 0;

	/// <summary>
	/// When true, getBet and getBetCount read percentageBets instead of bets; one variant init sets
	/// it.
	/// </summary>
	public static bool usingPercentageBets = false;
	/// <summary>
	/// recalcPercentageBets adds entry 0 unchanged for one game only; entries 1 and up are each
	/// handed to PlayerScore.GetBetFromPercentage together with the min and max balance below.
	/// </summary>
	public static decimal[] betPercentages = new decimal[] { 1m,	0.02m,	0.03m,	0.045m,	0.1m,	0.25m,	0.45m,	1};
	public static decimal minBetPercentageBalance = 100;
	public static decimal maxBetPercentageBalance = 100000000000;

	private static int lastMachineLevelValue = -1;

	/// <summary>
	/// XP target indexed by level, 101 entries covering indices 0 to 100. From 3250 the steps are
	/// 1000 per level up to 18250, then 2000 up to 68250, 3000 up to 143250 and 4000 after that.
	/// Reading past the last index is left to PririToUtils.ExtendIntegerTable.
	/// </summary>
	private static int[] levelExpNeeded = new int[] { 0, 100, 250, 500,     750, 1250, 1750, 2250, 2750, 3250,     4250, 5250, 6250, 7250, 8250, 9250, 10250, 11250, 12250, 13250,     14250, 15250, 16250, 17250, 18250, 20250, 22250, 24250, 26250, 28250,     30250, 32250, 34250, 36250, 38250, 40250, 42250, 44250, 46250, 48250,     50250, 52250, 54250, 56250, 58250, 60250, 62250, 64250, 66250, 68250,     71250, 74250, 77250, 80250, 83250, 86250, 89250, 92250, 95250, 98250,     101250, 104250, 107250, 110250, 113250, 116250, 119250, 122250, 125250, 128250,     131250, 134250, 137250, 140250, 143250, 147250, 151250, 155250, 159250, 163250,     167250, 171250, 175250, 179250, 183250, 187250, 191250, 195250, 199250, 203250,     207250, 211250, 215250, 219250, 223250, 227250, 231250, 235250, 239250, 243250,     248250};
	private static decimal baseJackpot = 1000000;
	private static decimal minJackpotBet = 300;
	/// <summary>
	/// Used as the bet index for the jackpot threshold when percentage bets are off.
	/// </summary>
	public static int minJackpotBetIndex = 3;

	/// <summary>
	/// Weighted picker over wedge indices; bonusWheelValues holds the prize for each index, so both
	/// must be filled together.
	/// </summary>
	private static RandomSet bonusWheelRoller = new RandomSet();
	private static bool bonusWheelInitialized = false;
	private static List<int> bonusWheelValues = new List<int>();
	public static decimal bonusWheelResult = 0;
	public static List<decimal> bonusWheelOtherResults = new List<decimal>();

	/// <summary>
	/// Parallel to betUnlocksSlotsHeaven: entry i joins bets on the level equal to unlock i. Here 1
	/// and 2 both join at level 1, then one bet joins on each odd level from 3 to 19.
	/// </summary>
	private static decimal[] betListSlotsHeaven = { 1, 2, 3, 5, 10, 15, 20, 30, 50, 75, 100 };
	private static int[] betUnlocksSlotsHeaven = { 1, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19 };

	public static decimal[] betListBibleSlots = { 1, 5, 10, 50, 100 };
	/// <summary>
	/// Every unlock is level 1, so the whole list joins bets on the first level.
	/// </summary>
	public static int[] betUnlocksBibleSlots = { 1, 1, 1, 1, 1 };

	public static decimal[] betListFairyTaleSlots = { 1, 2, 3, 5, 10, 15, 20, 30, 50, 75, 100 };
	public static int[] betUnlocksFairyTaleSlots = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

	/// <summary>
	/// Multiplies the ruby term in the XP formulas of the SexySlots and Pharaoh variants; the
	/// Pharaoh init sets it to 10.
	/// </summary>
	private static decimal rubyCurveMult = 6.5m;

	public static bool giveSuperSpin = false;
	public static int superSpinMult = 1;

	/// <summary>
	/// One value per block of ten levels, rewritten each level by gainLevelEnchantments.
	/// </summary>
	public static int[] enchantmentsReelsModel = { 1, 1, 1, 1, 1, 1, 1, 1 };
	/// <summary>
	/// A level listed here sets enchantmentsUnlockMachine for that level only.
	/// </summary>
	public static int[] enchantmentsUnlockLevels = { 1, 11, 21, 31, 41, 51, 61, 71 };
	public static bool enchantmentsUnlockMachine = false;

	/// <summary>
	/// 32 bet values; with every unlock at level 1 they all join bets on the first level.
	/// </summary>
	public static decimal[] betListShakespeareSlots = { 150, 250, 500, 1000, 2500, 5000, 10000, 15000, 25000, 50000,
		75000, 100000, 250000, 500000, 750000, 1000000, 2500000, 5000000, 7500000, 10000000,
		25000000, 50000000, 75000000, 100000000, 250000000, 500000000, 750000000, 1000000000, 2500000000, 5000000000,
		7500000000, 10000000000 };
	public static int[] betUnlocksShakespeareSlots = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1 };

	/// <summary>
	/// Copied into initialKeys by initEconForFavorites.
	/// </summary>
	public static int favoritesEcon150ScaleVersion = 101;

	/// <summary>
	/// Counter shared by every secret credit bonus calculator to alternate their increments; no
	/// init resets it, so the alternation carries across re-inits.
	/// </summary>
	private static int bonusOddEven = 0;
	
	// Idols
	public static bool idolIncRubyMult = false;
	public static bool idolDecBonusTimer = false;
	public static bool idolIncBonusMult = false;
	public static bool idolIncPurchaseBonus = false;
	/// <summary>
	/// Copy of idolRubyMult that catches up one step five levels after each increase; the Pharaoh
	/// XP formula uses it instead of idolRubyMult.
	/// </summary>
	private static int idolRubyMult5LevsAgo = 1;
	/// <summary>
	/// Countdown to that catch-up: set to 5 when idolRubyMult rises, decremented every Pharaoh
	/// level, and acted on only when it hits exactly 0.
	/// </summary>
	private static int idolLevsToIncOldRubyMult = 0;
	public static int idolRubyMult = 1;
	public static decimal idolBonusMult = 1;
	public static decimal idolPurchaseBonus = 1;
	
	/// <summary>
	/// Marks the economy initialized and runs exactly one variant init; Favorites and SlotsBest
	/// share one init, and Umbrella picks NoLimit, DoubleUp or the SlotsHeaven default by config
	/// path name. This switch must stay in step with the one in setLevel, or the levels replayed
	/// there would not match the init.
	/// </summary>
	public static void initEcon()
	{
		initialized = true;

		switch (SlotsApp.getGame())
		{
			case SlotsApp.GameNames.BibleSlots:
				initEconForBibleSlots();
				break;
				
			case SlotsApp.GameNames.SlotsRomance:
				initEconForSlotsRomance();
				break;
			case SlotsApp.GameNames.FairyTale:
				initEconForFairyTaleSlots();
				break;
			case SlotsApp.GameNames.LilWayneSlots:
				initEconForLilWayneSlots();
				break;
				
			case SlotsApp.GameNames.AgeOfEnchantments:
				initEconForEnchantments();
				break;
			case SlotsApp.GameNames.PresidentObamaSlots:
				initEconForObamaSlots();
				break;
				
			case SlotsApp.GameNames.SexySlots:
				initEconForSexySlots();
				break;
				
			case SlotsApp.GameNames.Shakespeare:
				initEconForShakespeareSlots();
				break;
			case SlotsApp.GameNames.Favorites:
			case SlotsApp.GameNames.SlotsBest:
				initEconForFavorites();
				break;
			case SlotsApp.GameNames.PharaohsPlunder:
				initEconForPharaoh();
				break;
			case SlotsApp.GameNames.Umbrella:
				switch(App.Config.gamePathName)
				{
					case "NoLimit":
						initEconForNoLimits();
						break;
					case "DoubleUp":
						initEconForDoubleUp();
						break;
					default:
						initEconForSlotsHeaven();
						break;
				}
				break;
			default:
				initEconForSlotsHeaven();
				break;
		}
	}

	/// <summary>
	/// Restarts from level 1 when the economy was never set up or when the target is below the
	/// current level, then calls the variant's gain-level once per level. Example: at level 7,
	/// setLevel(4) re-inits to 1 and then steps to 2, 3 and 4. A target of 1 or less after init
	/// runs no steps, so the level never goes below 1.
	/// </summary>
	public static void setLevel(int lev)
	{
		if (!initialized || lev < currentLevel)
		{
			initEcon();
		}
		// One step at a time because the gain-level routines read the previous level's values.
		while (currentLevel < lev)
		{
			switch (SlotsApp.getGame())
			{
				case SlotsApp.GameNames.BibleSlots:
					gainLevelBibleSlots();
					break;
				
				case SlotsApp.GameNames.SlotsRomance:
					gainLevelSlotsRomance();
					break;
				case SlotsApp.GameNames.FairyTale:
					gainLevelFairyTaleSlots();
					break;
				case SlotsApp.GameNames.LilWayneSlots:
					gainLevelLilWayneSlots();
					break;
				
				case SlotsApp.GameNames.AgeOfEnchantments:
					gainLevelEnchantments();
					break;
				case SlotsApp.GameNames.PresidentObamaSlots:
					gainLevelObamaSlots();
					break;
					
				case SlotsApp.GameNames.SexySlots:
					gainLevelSexySlots();
					break;
				
				case SlotsApp.GameNames.Shakespeare:
					gainLevelShakespeareSlots();
					break;
				case SlotsApp.GameNames.Favorites:
				case SlotsApp.GameNames.SlotsBest:
					gainLevelFavorites();
					break;
				case SlotsApp.GameNames.PharaohsPlunder:
					gainLevelPharaoh();
					break;
				case SlotsApp.GameNames.Umbrella:
					switch(App.Config.gamePathName)
					{
						case "NoLimit":
							gainLevelNoLimits();
							break;
						case "DoubleUp":
							gainLevelDoubleUp();
							break;
						default:
							gainLevelSlotsHeaven();
							break;
					}
					break;
				default:
					gainLevelSlotsHeaven();
					break;
			}
		}
	}

	/// <summary>
	/// Clamps the index into the list, so 5 on a three-entry list reads entry 2. An empty list
	/// leaves the index at -1 and returns the plain machine price, as if the multiplier were 1.
	/// </summary>
	public static decimal getBet(int index)
	{
		if (usingPercentageBets)
		{
			return getPercentageBet(index);
		}

		if (index < 0)
		{
			index = 0;
		}

		if (index >= bets.Count)
		{
			index = bets.Count - 1;
		}

		if (index < 0)
		{
			return SlotsEngine.Instance.machinePrice;
		}

		return bets[index] * SlotsEngine.Instance.machinePrice;
	}

	public static int getBetCount()
	{
		if (usingPercentageBets)
		{
			return getPercentageBetCount();
		}

		return bets.Count;
	}

	/// <summary>
	/// The active special forces 7200 seconds, two hours, for every variant, ahead of any interval
	/// lowered by Pharaoh idols.
	/// </summary>
	public static int getPeriodicIntervalSeconds()
	{
		if (SpecialsManager.IsActive(SpecialsManager.bonus_each_2_hours))
		{
			return 7200;
		}

		return periodicIntervalSeconds;
	}

	/// <summary>
	/// Same clamping as getBet, but the value is returned as is, and an empty list returns 1.
	/// </summary>
	public static decimal getPercentageBet(int index)
	{
		if (index < 0)
		{
			index = 0;
		}

		if (index >= percentageBets.Count)
		{
			index = percentageBets.Count - 1;
		}

		if (index < 0)
		{
			return 1;
		}

		return percentageBets[index];
	}

	public static int getPercentageBetCount()
	{
		return percentageBets.Count;
	}

	// Taps into the player's current balance to calculate bet levels.
	public static void recalcPercentageBets()
	{
		// With no player score the list is left exactly as it was.
		if (PlayerScore.Instance == null)
		{
			return;
		}

		percentageBets.Clear();

		if (SlotsApp.getGame() == SlotsApp.GameNames.PresidentObamaSlots)
		{
			percentageBets.Add(betPercentages[0]);
		}

		// Starts at 1 because entry 0 is handled only in the branch above; the min balance is
		// scaled by the current machine's betBaseMult.
		for (int i = 1; i < betPercentages.Length; ++i)
		{
			percentageBets.Add(PlayerScore.Instance.GetBetFromPercentage(betPercentages[i], minBetPercentageBalance * SlotsEngine.Instance.machine.betBaseMult, maxBetPercentageBalance));
		}

		// Keeps the player's selected bet in the list: if no entry equals it, it is appended and
		// the list is sorted. Only that path sorts, and equal entries are not removed.
		foreach (decimal b in percentageBets)
		{
			if (b == SlotsEngine.Instance.betLevelSelection)
			{
				return;
			}
		}

		percentageBets.Add(SlotsEngine.Instance.betLevelSelection);
		percentageBets.Sort();
	}

	/// <summary>
	/// Returns true only when it rebuilt the list, and the machine-level gain routines store that
	/// result in incMaxBet. Every path builds five entries: a base of 1 to 10 and then four fixed
	/// steps. The device path uses currentBetTier as the base, rebuilds on every call and leaves
	/// lastMachineLevelValue alone; for example tier 7 gives [7,10,50,100,250].
	/// </summary>
	public static bool setBetArrayFromMachineLevels()
	{
		if (currentBetTier > 0 && AllowedDevices.CompanyDevice())
		{
			bets.Clear();
			bets.Add(currentBetTier);
			if (currentBetTier <= 4)
			{
				bets.Add(5);
				bets.Add(10);
				bets.Add(50);
				bets.Add(100);
			}
			else if (currentBetTier <= 9)
			{
				bets.Add(10);
				bets.Add(50);
				bets.Add(100);
				bets.Add(250);
			}
			else
			{
				bets.Add(50);
				bets.Add(100);
				bets.Add(250);
				bets.Add(500);
			}
			return true;
		}
		// The callback runs setBetArrayFromMachineLevels again; without a MachineLeveling instance
		// the bonus total counts as 0.
		MachineLeveling ml = InstantiatorManager.GetInstanceOfType("MachineLeveling", false, onMachineLeveling) as MachineLeveling;
		int totalMachineLevelBonus = 0;
		if (ml != null)
		{
			totalMachineLevelBonus = ml.getTotalBonus();
		}
		// The cached value starts at -1, and each init that clears the list sets it back to -1.
		// No bonus total matches it, so the first call after an init always builds the list.
		// Later calls rebuild only when the total changes.
		if (lastMachineLevelValue != totalMachineLevelBonus)
		{
			lastMachineLevelValue = totalMachineLevelBonus;
			bets.Clear();
			// The base rises by one per 1200 of total bonus, capped at 10. Example: a total of
			// 5000 is above 4800 and at most 6000, so the base is 5, and the tail band for totals
			// up to 10800 gives [5,10,50,100,250]. A total of 0 gives [1,5,10,50,100].
			if (lastMachineLevelValue <= 1200)
			{
				bets.Add(1);
			}
			else if (lastMachineLevelValue <= 2400)
			{
				bets.Add(2);
			}
			else if (lastMachineLevelValue <= 3600)
			{
				bets.Add(3);
			}
			else if (lastMachineLevelValue <= 4800)
			{
				bets.Add(4);
			}
			else if (lastMachineLevelValue <= 6000)
			{
				bets.Add(5);
			}
			else if (lastMachineLevelValue <= 7200)
			{
				bets.Add(6);
			}
			else if (lastMachineLevelValue <= 8400)
			{
				bets.Add(7);
			}
			else if (lastMachineLevelValue <= 9600)
			{
				bets.Add(8);
			}
			else if (lastMachineLevelValue <= 10800)
			{
				bets.Add(9);
			}
			else
			{
				bets.Add(10);
			}
			if (lastMachineLevelValue <= 4800)
			{
				bets.Add(5);
				bets.Add(10);
				bets.Add(50);
				bets.Add(100);
			}
			else if (lastMachineLevelValue <= 10800)
			{
				bets.Add(10);
				bets.Add(50);
				bets.Add(100);
				bets.Add(250);
			}
			else
			{
				bets.Add(50);
				bets.Add(100);
				bets.Add(250);
				bets.Add(500);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Callback handed to InstantiatorManager; its rebuild result is dropped, so incMaxBet is not
	/// updated from this path.
	/// </summary>
	static void onMachineLeveling(Component comp)
	{
		setBetArrayFromMachineLevels();
	}

	/// <summary>
	/// Returns 0 when the key is absent; a stored string decimal.Parse cannot read throws
	/// FormatException. Both Parse and ToString use the current culture.
	/// </summary>
	static decimal getSecretBonusContrib()
	{
		decimal d = 0;
		if (PlayerPrefs.HasKey(prefkey))
			d = decimal.Parse(PlayerPrefs.GetString(prefkey));
		return d;
	}

	/// <summary>
	/// Adds betamt × r / 100000 to the stored total, with r taken from RandomSet.singleInRange(750,
	/// 1000), which is about 0.75% to 1% of the bet. Example: a bet of 1000 with r = 800 adds 8.
	/// This is a read, add and write of the PlayerPrefs value.
	/// </summary>
	public static void addBetToSecretBonus(decimal betamt)
	{
		decimal contrib = getSecretBonusContrib();
		decimal amttoadd = betamt * (decimal)RandomSet.singleInRange(750,1000)/100000;

		contrib += amttoadd;

		PlayerPrefs.SetString(prefkey, contrib.ToString());
	}

	public static void resetSecretBonusContrib()
	{
		PlayerPrefs.SetString(prefkey, "0");
	}

	/// <summary>
	/// Called by the Romance, Shakespeare, Favorites, NoLimits and DoubleUp gain-level routines
	/// after currentLevel has moved. Because setLevel replays every level, each threshold crossed
	/// during a replay also advances the threshold and raises the bonus floor.
	/// </summary>
	private static void UpdateSecretGiftLevel()
	{
		awardSecretCreditBonus = currentLevel >= nextSecretCreditBonusLevel;
		
		if (awardSecretCreditBonus)
		{
			// The threshold moves before the bonus is computed; the bonus itself does not read the
			// threshold.
			CalculateNextCreditBonusLevel();
			CalculateSecretCreditBonus();
		}
	}
	
	/// <summary>
	/// Games without their own rule, including Umbrella's default path, use the Shakespeare
	/// schedule. This is public, so any outside call also moves the threshold.
	/// </summary>
	public static void CalculateNextCreditBonusLevel()
	{
		switch (SlotsApp.getGame())
		{
			case SlotsApp.GameNames.Favorites:
			case SlotsApp.GameNames.SlotsBest:
				calculateSecretGiftNextLevelFavorites();
				break;
			case SlotsApp.GameNames.SlotsRomance:
				calculateSecretGiftNextLevelRomance();
				break;
			case SlotsApp.GameNames.Umbrella:
				switch(App.Config.gamePathName)
				{
					case "NoLimit":
						calculateSecretGiftNextLevelNoLimits();
						break;
					case "DoubleUp":
						calculateSecretGiftNextLevelDoubleUp();
						break;
					default:
						calculateSecretGiftNextLevelShakespeare();
						break;
				}
				break;
			default:
				calculateSecretGiftNextLevelShakespeare();
				break;
		}
	}
	
	/// <summary>
	/// Same dispatch as CalculateNextCreditBonusLevel; each call raises secretCreditBonusMin for
	/// its variant.
	/// </summary>
	public static void CalculateSecretCreditBonus()
	{
		switch (SlotsApp.getGame())
		{
			case SlotsApp.GameNames.Favorites:
			case SlotsApp.GameNames.SlotsBest:
				calculateSecretCreditBonusFavorites();
				break;
			case SlotsApp.GameNames.SlotsRomance:
				calculateSecretCreditBonusRomance();
				break;
			case SlotsApp.GameNames.Umbrella:
				switch(App.Config.gamePathName)
				{
					case "NoLimit":
						calculateSecretCreditBonusNoLimits();
						break;
					case "DoubleUp":
						calculateSecretCreditBonusDoubleUp();
						break;
					default:
						calculateSecretCreditBonusShakespeare();
						break;
				}
				break;
			default:
				calculateSecretCreditBonusShakespeare();
				break;
		}
	}

	/// <summary>
	/// The threshold is the play price of the bet at index 1 with percentage bets or at
	/// minJackpotBetIndex otherwise, and it is stored back into minJackpotBet. At or above it the
	/// jackpot is baseJackpot × log10(totalBet / threshold × 10): a bet equal to the threshold
	/// gives 1,000,000 and ten times it gives 2,000,000. The logarithm is taken on a double and
	/// cast back to decimal.
	/// </summary>
	public static decimal getJackpotForTotalBet(decimal totalBet)
	{
		int jackpotBetIndex = usingPercentageBets ? 1 : minJackpotBetIndex;
			
		minJackpotBet = SlotsEngine.Instance.machine.PlayPriceForBetLevel(getBet(jackpotBetIndex));
		if (totalBet < minJackpotBet)
		{
			return 0;
		}
		decimal m = (decimal)Math.Log10((double)(totalBet / minJackpotBet * 10));
		return baseJackpot * m;
	}

	/// <summary>
	/// The Pharaoh variant builds its own wheel. Otherwise there are 20 wedges: index 0 has weight
	/// 10 and each other wedge 526, for 10004 in total, so the top prize comes up about 10 times in
	/// 10004 rolls.
	/// </summary>
	public static void initBonusWheel()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.PharaohsPlunder)
		{
			initBonusWheelPharaoh();
			return;
		}

		bonusWheelRoller.clear();
		bonusWheelValues.Clear();
		int[] slotValues = { 10000000,750000,500000,250000,250000,200000,200000,200000,150000,150000,150000,150000,100000,100000,100000,75000,75000,75000,50000,50000 };
		int[] slotOdds = { 10,526,526,526,526,526,526,526,526,526,526,526,526,526,526,526,526,526,526,526 };
		if (BonusWheelManager.Instance != null)
		{
			bool hasMegaJackpot = BonusWheelManager.Instance.HasPurchasedJackpotWedge;
			// A purchased jackpot wedge makes the last wedge a copy of the top wedge in both value
			// and weight, so there are two top wedges of weight 10.
			if (hasMegaJackpot)
			{
				slotValues[slotValues.Length - 1] = slotValues[0];
				slotOdds[slotOdds.Length - 1] = slotOdds[0];
			}
		}
		for (int i = 0; i < slotValues.Length; i++)
		{
			bonusWheelValues.Add(slotValues[i]);
			bonusWheelRoller.add(i,slotOdds[i]);
		}

		bonusWheelInitialized = true;
	}

	/// <summary>
	/// Builds the wheel on first use, then picks one prize and lists every remaining wedge in the
	/// order drawn.
	/// </summary>
	public static void rollBonusWheel()
	{
		if(!bonusWheelInitialized)
		{
			Economy.initBonusWheel();
		}
		bonusWheelOtherResults.Clear();
		bonusWheelRoller.reset();
		// One-shot boost: the flag is cleared, and a wedge from RandomSet.singleInRange(1, 2) is
		// marked used and becomes the result instead of a weighted roll.
		if (SlotsRNGGod.returningUserBonusWheelBoost)
		{
			SlotsRNGGod.returningUserBonusWheelBoost = false;
			int prizeIdx = RandomSet.singleInRange(1, 2);
			bonusWheelRoller.use(prizeIdx);
			bonusWheelResult = (decimal)bonusWheelValues[prizeIdx];
		}
		else
		{
			bonusWheelResult = (decimal)bonusWheelValues[bonusWheelRoller.roll(false)];
		}
		// Runs until count() reaches 0, so it relies on roll(true) consuming the entry it returns.
		while (bonusWheelRoller.count() > 0)
		{
			bonusWheelOtherResults.Add((decimal)bonusWheelValues[bonusWheelRoller.roll(true)]);
		}
	}

	/// <summary>
	/// Restarts the SlotsHeaven schedule; gainLevelSlotsHeaven then unlocks the first bets.
	/// </summary>
	private static void initEconForSlotsHeaven()
	{
		currentLevel = 0;
		bets.Clear();
		levelCreditBonus = 50;
		periodicCreditBonus = 400;
		periodicIntervalSeconds = 14400;
		keyDropRate = 1;
		gainLevelSlotsHeaven();
	}

	/// <summary>
	/// Adds any bet whose unlock level equals the new level, sets the secret gift on levels ending
	/// in 5, reads xpNeeded from the table and sets the level bonus. Example: at level 5 the bonus
	/// is (5+2) × 25 = 175, and from level 18 it stays at the 500 cap.
	/// </summary>
	private static void gainLevelSlotsHeaven()
	{
		currentLevel++;
		incMaxBet = false;
		for (int i=0; i<betUnlocksSlotsHeaven.Length; i++)
		{
			if (currentLevel == betUnlocksSlotsHeaven[i])
			{
				bets.Add(betListSlotsHeaven[i]);
				incMaxBet = true;
			}
		}
		// The single = assigns the test result to giveSecretGift and also branches on it; the gift
		// grows by 500 at each such level, up to 10000.
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			secretGiftCredits = Math.Min(secretGiftCredits + 500, 10000);
		}
		xpNeeded = (decimal) PririToUtils.ExtendIntegerTable(levelExpNeeded, currentLevel);
		levelCreditBonus = Math.Min((currentLevel + 2) * 25, 500);
	}

	/// <summary>
	/// Same flow as SlotsHeaven with a smaller periodic bonus; all five Bible bets unlock at level
	/// 1.
	/// </summary>
	private static void initEconForBibleSlots()
	{
		currentLevel = 0;
		bets.Clear();
		levelCreditBonus = 50;
		periodicCreditBonus = 200;
		periodicIntervalSeconds = 14400;
		gainLevelBibleSlots();
	}

	private static void gainLevelBibleSlots()
	{
		currentLevel++;
		incMaxBet = false;
		for (int i = 0; i < betUnlocksBibleSlots.Length; i++)
		{
			if (currentLevel == betUnlocksBibleSlots[i])
			{
				bets.Add(betListBibleSlots[i]);
				incMaxBet = true;
			}
		}
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			secretGiftCredits = Math.Min(secretGiftCredits + 500, 10000);
		}
		xpNeeded = (decimal) PririToUtils.ExtendIntegerTable(levelExpNeeded, currentLevel);
		// Cap of 1000, reached at level 38 since (38+2) × 25 = 1000.
		levelCreditBonus = Math.Min((currentLevel + 2) * 25, 1000);
	}

	/// <summary>
	/// Sets lastMachineLevelValue to -1 so the first gain-level rebuilds bets, and restarts the
	/// secret bonus at threshold 5 with no floor yet.
	/// </summary>
	private static void initEconForSlotsRomance()
	{
		currentLevel = 0;
		bets.Clear();
		lastMachineLevelValue = -1;
		initialCredits = 500;
		levelCreditBonus = 50;
		periodicCreditBonus = 0;
		periodicIntervalSeconds = 14400;
		machineXPThrottle = 0.043m;
		clubIncentiveMultiplier = 2;
		moreGamesAmountPerInstall = 25;
		mustDisplayMaxBetIncrease = false;
		awardSecretCreditBonus = false;
		secretCreditBonusMin = 0;
		nextSecretCreditBonusLevel = 5;
		gainLevelSlotsRomance();
	}

	/// <summary>
	/// incMaxBet is true on the first level after init and whenever the machine-level total or the
	/// device tier path causes a rebuild.
	/// </summary>
	private static void gainLevelSlotsRomance()
	{
		currentLevel++;
		incMaxBet = setBetArrayFromMachineLevels();
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			secretGiftCredits = Math.Min(secretGiftCredits + 500, 10000);
		}
		xpNeeded = (decimal)PririToUtils.ExtendIntegerTable(levelExpNeeded, currentLevel);
		levelCreditBonus = Math.Min((currentLevel + 2) * 25, 1000);
		// Runs last so the secret bonus sees the new level.
		UpdateSecretGiftLevel();
	}

	/// <summary>
	/// Threshold steps are 5 below level 10 and 10 after: from 5 the award levels are 5, 10, 20, 30
	/// and so on.
	/// </summary>
	private static void calculateSecretGiftNextLevelRomance()
	{
		if (currentLevel < 10)
			nextSecretCreditBonusLevel += 5;
		else 
			nextSecretCreditBonusLevel += 10;
	}
	
	/// <summary>
	/// The first award sets the floor to 1000 and each later one adds 500. The bonus is the larger
	/// of the floor and the stored contribution, with the fraction cut off: a contribution of
	/// 1234.56 against a floor of 1000 gives 1234.
	/// </summary>
	private static void calculateSecretCreditBonusRomance()
	{
		if(secretCreditBonusMin == 0)
		{
			secretCreditBonusMin = 1000;
		}
		else
		{
			int coinAmtToAdd = 500;
			secretCreditBonusMin += coinAmtToAdd;
		}

		secretCreditBonus = Math.Truncate(Math.Max(secretCreditBonusMin, getSecretBonusContrib()));
	}

	/// <summary>
	/// FairyTale starts its minigame value at 1000 and its level bonus at 75;
	/// gainLevelFairyTaleSlots raises both.
	/// </summary>
	private static void initEconForFairyTaleSlots()
	{
		currentLevel = 0;
		bets.Clear();
		initialCredits    = 1000;
		levelCreditBonus  = 75;
		periodicCreditBonus = 200;
		periodicIntervalSeconds = 14400;
		independentMinigameValue = 1000;
		gainLevelFairyTaleSlots();
	}

	/// <summary>
	/// Unlocks every bet at level 1, sets the minigame value to level × 100 on each tenth level
	/// (capped at 10000 from level 100), clears the reward flags and then picks one reward from a
	/// 30-level cycle.
	/// </summary>
	private static void gainLevelFairyTaleSlots()
	{
		currentLevel++;
		incMaxBet = false;
		for (int count = 0; count < betUnlocksFairyTaleSlots.Length; count++)
		{
			if (currentLevel == betUnlocksFairyTaleSlots[count])
			{
				bets.Add(betListFairyTaleSlots[count]);
				incMaxBet = true;
			}
		}
		
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			secretGiftCredits = Math.Min(secretGiftCredits + 500, 10000);
		}
		xpNeeded = (decimal)PririToUtils.ExtendIntegerTable(levelExpNeeded, currentLevel);
		
		if((currentLevel % 10 == 0))
			independentMinigameValue = Math.Min(currentLevel * 100, 10000);

		incLevelCreditBonus = false;
		incPeriodicBonus = false;
		doubleXP20Spins = false;
		doubleCredits = false;
		bonusGame = false;
		nextPurchase2X = false;
		// The remainder keeps the sign of its operand, so level 1 gives -1 and no reward. Example:
		// level 4 gives 2 and raises the periodic bonus by 15, and level 3 gives 1 and raises the
		// level credit bonus.
		switch ((currentLevel - 2) % 30)
		{
			case 0: case 1: case 3: case 5: case 6: case 9: case 11: case 12: case 15: case 16: case 17: case 19: case 21: case 23: case 26: case 27: case 29:
				incLevelCreditBonusFairyTale();
				break;
			case 2:case 13:case 22:
				incPeriodicBonus = true;
				periodicCreditBonus += 15;
				break;
			case 4:case 14:case 24:
				initDoubleXP20Spins();
				break;
			case 7:case 20:
				initDoubleCredits();
				break;
			case 8:case 18:case 28:
				bonusGame = true;
				break;
			// Levels 12, 42, 72 and so on, and 27, 57 and so on, land here; only 12 and 27 get
			// their own reward, and the others flag a doubled next purchase.
			case 10:case 25:
				if (currentLevel == 12)
				{
					initDoubleXP20Spins();
				}
				else if (currentLevel == 27)
				{
					incLevelCreditBonusFairyTale();
				}
				else
				{
					nextPurchase2X = true;
				}
				break;
		}
		
	}
	
	/// <summary>
	/// Adds 25 to the running level bonus, capped at 500.
	/// </summary>
	private static void incLevelCreditBonusFairyTale()
	{
		incLevelCreditBonus = true;
		levelCreditBonus = Math.Min(levelCreditBonus + 25, 500);
	}
	
	/// <summary>
	/// Also hands Game.double_xp_spins a count of 20.
	/// </summary>
	private static void initDoubleXP20Spins()
	{
		doubleXP20Spins = true;
		Game.double_xp_spins = 20;
	}
	
	/// <summary>
	/// A player already holding more than 10000 credits gets the level credit flag in place of
	/// double credits; levelCreditBonus is not changed here.
	/// </summary>
	private static void initDoubleCredits()
	{
		if (SlotsApp.Data != null && App.Player.credits > 10000)
		{
			incLevelCreditBonus = true;
			return;
		}
		doubleCredits = true;
	}

	/// <summary>
	/// Starts with one bet of 0.025 and a single ruby multiplier of 2; rubyMults keeps only that
	/// one entry in this variant.
	/// </summary>
	private static void initEconForSexySlots()
	{
		currentLevel = 0;
		bets.Clear();
		
		bets.Add(0.0250m);

		rubyMults.Clear();
		rubyMults.Add(2);
		rubySymbolsPerSpinPercent = 30;
		initialCredits = 500;
		baseLevelCredits = 75;
		levelCreditAvalanche = 200;
		periodicCreditBonus = 200;
		periodicIntervalSeconds = 14400;
		xpThrottle = 0.999m;
		gainLevelSexySlots();
	}

	/// <summary>
	/// Per level: record the pre-change ruby maximum, add a bet on even levels, set the XP target,
	/// raise the ruby multiplier on levels ending in 3 or 7, then apply the periodic, level credit
	/// and avalanche rewards.
	/// </summary>
	private static void gainLevelSexySlots()
	{
		currentLevel++;

		lastMaxRubyPerSymbol = bets[bets.Count-1] * rubyMults[0] * 30;
		
		// The later ifs override the earlier ones, so the lowest matching threshold wins: level 2
		// adds 0.025, levels 4–10 add 0.5, 12 adds 2.5, 14 adds 5, 16 adds 15, 18–22 add 25, 24–58
		// add 50 and 60 up add 500. Level 2 turns bets into [0.025, 0.05].
		if (incMaxBet = currentLevel % 2 == 0)
		{
			decimal increment = 500.0000m;
			if (currentLevel < 60)
				increment = 50.0000m;
			if (currentLevel < 24)
				increment = 25.0000m;
			if (currentLevel < 18)
				increment = 15.0000m;
			if (currentLevel < 16)
				increment = 5.0000m;
			if (currentLevel < 14)
				increment = 2.5000m;
			if (currentLevel < 12)
				increment = 0.5000m;
			if (currentLevel < 4)
				increment = 0.0250m;

			bets.Add(bets[bets.Count - 1] + increment);
		}

		// Up to level 10 the base is level × 10; after that each level adds 100 per completed ten
		// levels, capped at 1000. Level 11 adds 100 to 100, giving 200.
		if (currentLevel <= 10)
		{
			baseXpNeeded = currentLevel * 10;
		}
		else
		{
			baseXpNeeded += Math.Min(100 * ((currentLevel - 1) / 10), 1000);
		}

		// Uses the multiplier from before this level's raise below, because the raise comes later.
		xpNeeded = baseXpNeeded + ((bets[bets.Count - 1] * rubyMults[0] * 30) * rubyCurveMult);

		if (currentLevel == 1)
		{
			xpNeeded = 100; // those long levels really break the back of the curve.
		}
		
		// The lowest matching threshold wins again: level 3 adds 2; 7, 13 and 17 add 4; 23 adds
		// 14; 27 adds 20; 33 adds 30; 37 adds 40; 43 adds 60; 47 adds 120; 53 adds 150; 57 adds
		// 250; 63 adds 300; and later levels add 500.
		if (incRubyPerSymbol = (currentLevel % 10 == 3 || currentLevel % 10 == 7))
		{
			decimal increment = 500.0000m;
			if (currentLevel <= 63)
				increment = 300.0000m;
			if (currentLevel <= 57)
				increment = 250.0000m;
			if (currentLevel <= 53)
				increment = 150.0000m;
			if (currentLevel <= 47)
				increment = 120.0000m;
			if (currentLevel <= 43)
				increment = 60.0000m;
			if (currentLevel <= 37)
				increment = 40.0000m;
			if (currentLevel <= 33)
				increment = 30.0000m;
			if (currentLevel <= 27)
				increment = 20.0000m;
			if (currentLevel <= 23)
				increment = 14.0000m;
			if (currentLevel <= 17)
				increment = 4.0000m;
			if (currentLevel <= 3)
				increment = 2.0000m;

			rubyMults[0] += increment;
		}
		
		maxRubyPerSymbol = (bets[bets.Count - 1] * rubyMults[0] * 30);

		if (incPeriodicBonus = (currentLevel % 10 == 5 || currentLevel % 10 == 9))
		{
			periodicCreditBonus += 25;
		}
		
		// Levels ending in 2 or 7 add 25 to the running amount, up to 5000; every level then
		// starts from that amount.
		if (incLevelCreditBonus = (currentLevel % 10 == 2 || currentLevel % 10 == 7))
		{
			baseLevelCredits = Math.Min(baseLevelCredits + 25, 5000);
		}
		
		levelCreditBonus = baseLevelCredits;
		
		// Levels ending in 1 replace the level bonus with the avalanche amount, which grows by 150
		// each time: level 1 gives 350 and level 11 gives 500.
		if (incLevelCreditAvalanche = currentLevel % 10 == 1)
		{
			levelCreditAvalanche += 150;
			levelCreditBonus = levelCreditAvalanche;
		}
	}

	/// <summary>
	/// Like initEconForSlotsRomance it sets lastMachineLevelValue to -1 so the first level rebuilds
	/// bets from machine levels, but it leaves the secret credit bonus fields alone.
	/// </summary>
	private static void initEconForLilWayneSlots()
	{
		currentLevel = 0;
		bets.Clear();
		lastMachineLevelValue = -1;
		initialCredits = 500;
		levelCreditBonus = 50;
		periodicCreditBonus = 0;
		periodicIntervalSeconds = 14400;
		machineXPThrottle = 0.043m;
		moreGamesAmountPerInstall = 25;
		mustDisplayMaxBetIncrease = false;
		gainLevelLilWayneSlots();
	}

	/// <summary>
	/// Same steps as gainLevelSlotsRomance without the secret credit bonus update.
	/// </summary>
	private static void gainLevelLilWayneSlots()
	{
		currentLevel++;
		incMaxBet = setBetArrayFromMachineLevels();
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			secretGiftCredits = Math.Min(secretGiftCredits + 500, 10000);
		}
		xpNeeded = (decimal)PririToUtils.ExtendIntegerTable(levelExpNeeded, currentLevel);
		levelCreditBonus = Math.Min((currentLevel + 2) * 25, 1000);
	}

	/// <summary>
	/// Starts with one bet of 1, one ruby per spin and an XP total of 0 that later levels add to.
	/// </summary>
	private static void initEconForEnchantments()
	{
		currentLevel = 0;
		bets.Clear();
		bets.Add(1);
		rubyPerSpin = 1;
		xpNeeded = 0;
		initialCredits = 5000;
		levelCreditBonus = 0;
		periodicCreditBonus = 100;
		periodicIntervalSeconds = 14400;
		gainLevelEnchantments();
	}

	/// <summary>
	/// Each reward comes from a fixed per-level table. The first table adds a step onto the top
	/// bet, so levels 2 to 5 build bets [1,2,3,4,5]; the second raises rubyPerSpin.
	/// </summary>
	private static void gainLevelEnchantments()
	{
		currentLevel++;
		decimal betBonus = 0;
		switch (currentLevel)
		{
			case 2:
			case 3:
			case 4:
			case 5:
				betBonus = 1;
				break;
			case 12:
			case 17:
			case 19:
			case 22:
			case 23:
				betBonus = 5;
				break;
			case 27:
			case 30:
			case 32:
			case 37:
			case 40:
			case 43:
			case 47:
				betBonus = 10;
				break;
			case 57:
				betBonus = 20;
				break;
			case 62:
				betBonus = 30;
				break;
			case 68:
				betBonus = 50;
				break;
		}
		if (incMaxBet = betBonus > 0)
		{
			bets.Add(bets[bets.Count - 1] + betBonus);
		}
		betBonus = 0;
		switch (currentLevel)
		{
			case 13:
			case 25:
			case 34:
			case 44:
			case 50:
			case 54:
			case 64:
			case 69:
			case 70:
				betBonus = 1;
				break;
			case 72:
				betBonus = 2;
				break;
			case 74:
				betBonus = 3;
				break;
			case 75:
			case 77:
			case 79:
				betBonus = 5;
				break;
			case 80:
				betBonus = 20;
				break;
		}
		if (incRubyPerSpin = betBonus > 0)
		{
			rubyPerSpin += (int)betBonus;
		}
		betBonus = 0;
		switch (currentLevel)
		{
			case 7:
			case 8:
			case 9:
			case 10:
			case 14:
				betBonus = 1;
				break;
			case 15:
			case 18:
			case 20:
			case 29:
				betBonus = 2;
				break;
			case 25:
			case 28:
				betBonus = 3;
				break;
			case 33:
			case 35:
			case 38:
			case 39:
			case 42:
			case 45:
			case 48:
			case 49:
			case 52:
			case 53:
			case 55:
			case 58:
			case 59:
			case 60:
				betBonus = 5;
				break;
			case 63:
			case 65:
				betBonus = 10;
				break;
			case 67:
				betBonus = 15;
				break;
			case 73:
				betBonus = 25;
				break;
			case 78:
			case 80:
				betBonus = 50;
				break;
		}
		// Only levels ending in 5 pay a level bonus: 5 gives 1000, 15 gives 2000 and so on up to
		// 45 at 5000, then 55 gives 7500, 65 gives 10000 and 75 gives 15000. Any other level,
		// including 85, pays 0.
		levelCreditBonus = 0;
		if (incLevelCreditBonus = currentLevel % 10 == 5)
		{
			switch (currentLevel)
			{
				case 5:
				case 15:
				case 25:
				case 35:
				case 45:
					levelCreditBonus = (currentLevel / 10 + 1) * 1000;
					break;
				case 55:
					levelCreditBonus = 7500;
					break;
				case 65:
					levelCreditBonus = 10000;
					break;
				case 75:
					levelCreditBonus = 15000;
					break;
			}
		}
		// Every tenth level grants a super spin at level / 10, except level 80, which gets 10;
		// between those levels superSpinMult keeps its last value.
		if (giveSuperSpin = currentLevel % 10 == 0)
		{
			superSpinMult = currentLevel / 10;
		}
		if (currentLevel == 80)
		{
			superSpinMult = 10;
		}
		// This table feeds xpNeeded: levels 1 to 5 each add 50, so level 5 needs 250, and a level
		// not listed, such as 8, adds nothing.
		betBonus = 0;
		switch (currentLevel)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 7:
				betBonus = 50;
				break;
			case 6:
			case 10:
			case 11:
				betBonus = 100;
				break;
			case 9:
			case 12:
				betBonus = 200;
				break;
			case 13:
			case 15:
				betBonus = 500;
				break;
			case 17:
			case 19:
			case 20:
			case 22:
			case 23:
			case 24:
				betBonus = 1000;
				break;
			case 25:
			case 26:
				betBonus = 2000;
				break;
			case 27:
				betBonus = 3000;
				break;
			case 29:
			case 30:
			case 33:
			case 40:
			case 42:
			case 48:
			case 52:
				betBonus = 5000;
				break;
			case 32:
			case 34:
			case 37:
			case 38:
			case 41:
			case 43:
			case 47:
			case 49:
			case 53:
			case 54:
			case 57:
			case 58:
				betBonus = 10000;
				break;
			case 64:
			case 67:
			case 68:
			case 69:
				betBonus = 25000;
				break;
			case 59:
				betBonus = 30000;
				break;
			case 62:
			case 70:
			case 72:
			case 73:
			case 75:
				betBonus = 50000;
				break;
			case 74:
				betBonus = 100000;
				break;
			case 76:
				betBonus = 150000;
				break;
			case 77:
			case 78:
				betBonus = 300000;
				break;
			case 79:
				betBonus = 1000000;
				break;
			case 80:
				betBonus = 2500000;
				break;
		}
		// xpNeeded is only ever added to from the 0 that init sets in this variant.
		xpNeeded += betBonus;
		// Wedge count is set only inside its own block of levels count×10+1 to count×10+9:
		// level%10 of 1–3 gives 2, 4–6 gives 1 and 7–9 gives 0. Example: level 14 sets entry 1 to
		// 1. At multiples of ten, and from level 81 on, every entry is 1.
		for (int count = 0; count < enchantmentsReelsModel.Length; count++)
		{
			if (currentLevel - 1 < count * 10 || currentLevel >= (count+1)*10)
			{
				enchantmentsReelsModel[count] = 1;
			}
			else
			{
				enchantmentsReelsModel[count] = 2 - ((currentLevel%10 - 1) / 3);
			}
		}
		enchantmentsUnlockMachine = false;
		foreach (int enchUnlockLevel in enchantmentsUnlockLevels)
		{
			if (currentLevel ==  enchUnlockLevel)
			{
				enchantmentsUnlockMachine = true;
			}
		}
	}

	/// <summary>
	/// Switches bet reads to percentageBets and seeds both lists with betPercentages[0];
	/// recalcPercentageBets later fills in the rest from the player's balance.
	/// </summary>
	private static void initEconForObamaSlots()
	{
		currentLevel = 0;
		usingPercentageBets = true;
		bets.Clear();
		bets.Add( betPercentages[0] );
		percentageBets.Clear();
		percentageBets.Add(betPercentages[0]);
		initialCredits = 500;
		secretGiftCredits = 500;
		levelCreditBonus = 50;
		periodicCreditBonus = 0;
		periodicIntervalSeconds = 14400;
		machineXPThrottle = 0.067m;
		moreGamesAmountPerInstall = 25;
		gainLevelObamaSlots();
	}

	/// <summary>
	/// Changes no bets; only gifts, the table XP target and the level bonus move.
	/// </summary>
	private static void gainLevelObamaSlots()
	{
		currentLevel++;
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			secretGiftCredits = Math.Min(secretGiftCredits + 500, 10000);
		}
		xpNeeded = (decimal)PririToUtils.ExtendIntegerTable(levelExpNeeded, currentLevel);
		levelCreditBonus = Math.Min((currentLevel + 2) * 25, 1000);
	}

	/// <summary>
	/// xpNeeded starts at 0 and gainLevelShakespeareSlots adds to it; the secret bonus starts at
	/// threshold 5 with no floor.
	/// </summary>
	private static void initEconForShakespeareSlots()
	{
		currentLevel = 0;
		bets.Clear();
		initialCredits = 1000000;
		levelCreditBonus = 50000;
		periodicCreditBonus = 200000;
		periodicIntervalSeconds = 14400;
		xpThrottle = 0.117m;
		xpNeeded = 0;
		pinterestAward = 200000;
		clubIncentiveMultiplier = 1000;
		moreGamesAmountPerInstall = 9950;
		secretCreditBonusMin = 0;
		nextSecretCreditBonusLevel = 5;
		gainLevelShakespeareSlots();
		level5GiftAmount = 1000000;
	}

	/// <summary>
	/// All 32 bets join at level 1. XP adds by level band: levels 1–4 reach 200000, 400000, 800000
	/// and 1,600,000, and level 5 reaches 2,600,000.
	/// </summary>
	private static void gainLevelShakespeareSlots()
	{
		currentLevel++;
		incMaxBet = false;
		for (int count = 0; count < betUnlocksShakespeareSlots.Length; count++)
		{
			if (currentLevel == betUnlocksShakespeareSlots[count])
			{
				bets.Add(betListShakespeareSlots[count]);
				incMaxBet = true;
			}
		}
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			// (level + 15) × 50000 capped at 5,000,000: level 5 gives 1,000,000, and the cap is
			// reached at level 85.
			secretGiftCredits = (int)Math.Min((currentLevel + 15) * 50000.0m, 5000000);
		}
		if (currentLevel < 3)
		{
			xpNeeded += 200000;
		}
		else if (currentLevel < 4)
		{
			xpNeeded += 400000;
		}
		else if (currentLevel < 5)
		{
			xpNeeded += 800000;
		}
		else if (currentLevel < 23)
		{
			xpNeeded += 1000000;
		}
		else if (currentLevel < 34)
		{
			xpNeeded += 2000000;
		}
		else if (currentLevel < 50)
		{
			xpNeeded += 3500000;
		}
		else if (currentLevel < 75)
		{
			xpNeeded += 5000000;
		}
		else if (currentLevel < 100)
		{
			xpNeeded += 7500000;
		}
		else
		{
			xpNeeded += 10000000;
		}

		if (currentLevel <= 4)
		{
			xpThrottle = 0.117m;
		}
		else if (currentLevel <= 9)
		{
			xpThrottle = 0.087m;
		}
		else
		{
			xpThrottle = 0.000378m;
		}
		// (level + 3) × 10000, capped at 1,000,000 from level 97.
		levelCreditBonus = Math.Min((currentLevel + 3) * 10000, 1000000);
		UpdateSecretGiftLevel();
	}

	/// <summary>
	/// The step depends on the level at the award. From 5 the awards fall on 5, 14, 24, 31, 38 and
	/// so on: level 5 adds 9, level 14 adds 10 and level 24 adds 7.
	/// </summary>
	private static void calculateSecretGiftNextLevelShakespeare()
	{
		if (currentLevel < 5)
			nextSecretCreditBonusLevel += 5;
		else if (currentLevel < 14)
			nextSecretCreditBonusLevel += 9;
		else if (currentLevel < 24)
			nextSecretCreditBonusLevel += 10;
		else if (currentLevel < 45)
			nextSecretCreditBonusLevel += 7;
		else if (currentLevel < 101)
			nextSecretCreditBonusLevel += 8;
		else if (currentLevel < 119)
			nextSecretCreditBonusLevel += 9;
		else if (currentLevel < 183)
			nextSecretCreditBonusLevel += 16;
		else if (currentLevel < 543)
			nextSecretCreditBonusLevel += 36;
		else
			nextSecretCreditBonusLevel += 67;
	}
	
	/// <summary>
	/// First award floor 1,000,000. After that the step is 500000 only when bonusOddEven is even
	/// and at least 2, otherwise 250000; counting from 0 the floors run 1.0M, 1.25M, 1.5M, 2.0M,
	/// 2.25M, 2.75M.
	/// </summary>
	private static void calculateSecretCreditBonusShakespeare()
	{
		if(secretCreditBonusMin == 0)
		{
			secretCreditBonusMin = 1000000;
		}
		else
		{
			int coinAmtToAdd = bonusOddEven % 2 == 0 && bonusOddEven >= 2 ? 500000 : 250000;
			bonusOddEven++;
			secretCreditBonusMin += coinAmtToAdd;
		}

		secretCreditBonus = Math.Truncate(Math.Max(secretCreditBonusMin, getSecretBonusContrib()));
	}

	/// <summary>
	/// Eleven seed bets, then each new bet is ten times the bet four places back until there are
	/// 31: 250000, 500000, 750000, 1,000,000, then 2.5M and so on, up to a top bet of
	/// 10,000,000,000.
	/// </summary>
	private static void initEconForFavorites()
	{
		currentLevel = 0;
		bets.Clear();
		bets.Add(250);
		bets.Add(500);
		bets.Add(1000);
		bets.Add(2500);
		bets.Add(5000);
		bets.Add(10000);
		bets.Add(15000);
		bets.Add(25000);
		bets.Add(50000);
		bets.Add(75000);
		bets.Add(100000);
		while (bets.Count < 31)
		{
			bets.Add(bets[bets.Count - 4] * 10);
		}
		initialCredits = 1000000;
		levelCreditBonus = 50000;
		periodicIntervalSeconds = 14400;
		xpThrottle = 0.000378m;
		xpNeeded = 0;
		secretGiftCredits = 1000000;
		initialKeys = favoritesEcon150ScaleVersion;
		awardSecretCreditBonus = false;
		secretCreditBonusMin = 0;
		nextSecretCreditBonusLevel = 5;
		gainLevelFavorites();
		pinterestAward = 200000;
		clubIncentiveMultiplier = 1000;
		moreGamesAmountPerInstall = 10000;
		level5GiftAmount = 1000000;
		SlotsRNGGod.maxFTUXLevel = 6;
	}

	/// <summary>
	/// Throttle 0.117 below level 5, 0.087 for levels 5–9 and 0.000378 after. XP: 200000 at level
	/// 1, doubled for levels 2–4 to 1,600,000, then band increments from level 5.
	/// </summary>
	private static void gainLevelFavorites()
	{
		currentLevel++;

		xpThrottle = 0.000378m;
		if (currentLevel < 10)
		{
			xpThrottle = 0.087m;
		}
		if (currentLevel < 5)
		{
			xpThrottle = 0.117m;
		}

		if (currentLevel == 1)
		{
			xpNeeded = 200000;
		}
		else if (currentLevel < 5)
		{
			xpNeeded *= 2;
		}
		else if (currentLevel < 23)
		{
			xpNeeded += 1000000;
		}
		else if (currentLevel < 34)
		{
			xpNeeded += 2000000;
		}
		else if (currentLevel < 50)
		{
			xpNeeded += 3500000;
		}
		else if (currentLevel < 75)
		{
			xpNeeded += 5000000;
		}
		else if (currentLevel < 100)
		{
			xpNeeded += 7500000;
		}
		else
		{
			xpNeeded += 10000000;
		}
		levelCreditBonus = Math.Min((currentLevel + 3) * 10000, 1000000);
		UpdateSecretGiftLevel();
	}

	/// <summary>
	/// Threshold steps of 5 below level 10, so awards fall on 5, 10, 17, 24 and so on.
	/// </summary>
	private static void calculateSecretGiftNextLevelFavorites()
	{
		if (currentLevel < 10)
			nextSecretCreditBonusLevel += 5;
		else if (currentLevel < 45)
			nextSecretCreditBonusLevel += 7;
		else if (currentLevel < 101)
			nextSecretCreditBonusLevel += 8;
		else if (currentLevel < 119)
			nextSecretCreditBonusLevel += 9;
		else if (currentLevel < 183)
			nextSecretCreditBonusLevel += 16;
		else if (currentLevel < 543)
			nextSecretCreditBonusLevel += 36;
		else
			nextSecretCreditBonusLevel += 67;
	}
	
	/// <summary>
	/// First floor 1,000,000, then steps that alternate between 250000 and 500000 by bonusOddEven
	/// parity: 1.25M, 1.75M, 2.0M and so on.
	/// </summary>
	private static void calculateSecretCreditBonusFavorites()
	{
		if(secretCreditBonusMin == 0)
		{
			secretCreditBonusMin = 1000000;
		}
		else
		{
			int coinAmtToAdd = bonusOddEven % 2 == 0 ? 250000 : 500000;
			bonusOddEven++;
			secretCreditBonusMin += coinAmtToAdd;
		}

		secretCreditBonus = Math.Truncate(Math.Max(secretCreditBonusMin, getSecretBonusContrib()));
	}

	/// <summary>
	/// Same 31-step bet ladder as initEconForFavorites, with smaller credit, gift and level
	/// bonuses.
	/// </summary>
	private static void initEconForBest()
	{
		currentLevel = 0;
		bets.Clear();
		bets.Add(250);
		bets.Add(500);
		bets.Add(1000);
		bets.Add(2500);
		bets.Add(5000);
		bets.Add(10000);
		bets.Add(15000);
		bets.Add(25000);
		bets.Add(50000);
		bets.Add(75000);
		bets.Add(100000);
		while (bets.Count < 31)
		{
			bets.Add(bets[bets.Count - 4] * 10);
		}
		initialCredits = 1000000;
		levelCreditBonus = 25000;
		periodicIntervalSeconds = 14400;
		xpThrottle = 0.000378m;
		xpNeeded = 0;
		secretGiftCredits = 500000;
		gainLevelBest();
		clubIncentiveMultiplier = 500;
		moreGamesAmountPerInstall = 5000;
		level5GiftAmount = 2750000;
	}
	
	/// <summary>
	/// Levels 5, 10, 25, 50 and 75 add fixed amounts and are checked before the range bands, so
	/// they skip those bands. Example: level 4 ends at 1,600,000 and level 5 adds 1,520,000 for
	/// 3,120,000; level 6 then adds 1,200,000.
	/// </summary>
	private static void gainLevelBest()
	{
		currentLevel++;
		if (giveSecretGift = currentLevel % 10 == 5)
		{
			// (level + 15) × 25000 capped at 3,500,000: level 5 gives 500,000 and the cap is
			// reached at level 125.
			secretGiftCredits = (int)Math.Min((currentLevel + 15) * 25000.0m, 3500000);
		}

		xpThrottle = 0.000378m;
		if (currentLevel < 10)
		{
			xpThrottle = 0.087m;
		}
		if (currentLevel < 5)
		{
			xpThrottle = 0.117m;
		}

		if (currentLevel == 1)
		{
			xpNeeded = 200000;
		}
		// Custom baseFTUXR points
		else if (currentLevel == 5)//Tour 1
		{
			xpNeeded += 1520000;
		}
		else if(currentLevel == 10) // Tour 2
		{
			xpNeeded += 2720000;
		}
		else if (currentLevel == 25)//Tour 3
		{
			xpNeeded += 7920000;
		}
		else if(currentLevel == 50)//Tour 4
		{
			xpNeeded += 28520000;
		}
		else if(currentLevel == 75)//Tour 5
		{
			xpNeeded += 59520000;
		}
		else if (currentLevel < 5)
		{
			xpNeeded *= 2;
		}
		else if(currentLevel < 10)
		{
			xpNeeded += 1200000;
		}
		else if (currentLevel < 23)
		{
			xpNeeded += 1400000;
		}
		else if (currentLevel < 25)
		{
			xpNeeded += 2800000;
		}
		else if (currentLevel < 34)
		{
			xpNeeded += 3200000;
		}
		else if (currentLevel < 50)
		{
			xpNeeded += 5600000;
		}
		else if (currentLevel < 75)
		{
			xpNeeded += 9000000;
		}
		else if (currentLevel < 100)
		{
			xpNeeded += 15000000;
		}
		else
		{
			xpNeeded += 20000000;
		}
		levelCreditBonus = Math.Min((currentLevel + 3) * 5000, 500000);
	}

	/// <summary>
	/// The wedge weights add up to 10000, so the 5,000,000 top prize comes up 10 times in 10000
	/// rolls. A purchased jackpot wedge copies the top wedge into the last slot.
	/// </summary>
	public static void initBonusWheelBest()
	{
		bonusWheelRoller.clear();
		bonusWheelValues.Clear();
		int[] slotValues = { 5000000, 500000, 350000, 250000, 200000, 150000, 140000, 130000, 130000, 120000, 120000, 110000, 110000, 100000, 100000, 75000, 75000, 50000, 50000, 50000 };
		int[] slotOdds = { 10, 50, 75, 100, 125, 150, 150, 150, 300, 300, 350, 700, 700, 1500, 1500, 1200, 1200, 500, 500, 440 };
		if (BonusWheelManager.Instance != null)
		{
			bool hasMegaJackpot = BonusWheelManager.Instance.HasPurchasedJackpotWedge;
			if (hasMegaJackpot)
			{
				slotValues[slotValues.Length - 1] = slotValues[0];
				slotOdds[slotOdds.Length - 1] = slotOdds[0];
			}
		}
		for (int i = 0; i < slotValues.Length; i++)
		{
			bonusWheelValues.Add(slotValues[i]);
			bonusWheelRoller.add(i, slotOdds[i]);
		}

		bonusWheelInitialized = true;
	}

	/// <summary>
	/// Seeds one bet and one ruby multiplier so both lists grow together from equal counts, and
	/// resets the idol state and the curve multiplier to 10.
	/// </summary>
	private static void initEconForPharaoh()
	{
		currentLevel = 0;
		bets.Clear();
		bets.Add(1);
		rubyMults.Clear();
		rubyMults.Add(1);
		rubySymbolsPerSpinPercent = 30;
		rubyCurveMult = 10;
		initialCredits = 5000;
		baseLevelCredits = 200;
		periodicIntervalSeconds = 14400;
		idolRubyMult = idolRubyMult5LevsAgo = 1;
		idolBonusMult = 1;
		idolPurchaseBonus = 1;
		idolLevsToIncOldRubyMult = 0;
		incMaxBet = false;
		xpThrottle = 0.999m;
		gainLevelPharaoh();
		clubIncentiveMultiplier = 3;
		moreGamesAmountPerInstall = 40;
	}

	/// <summary>
	/// Per level: record the pre-change ruby maximum, count down the delayed idol multiplier, grant
	/// at most one idol on every tenth level, add a bet and ruby multiplier on bet levels or
	/// credits otherwise, then set the XP target.
	/// </summary>
	private static void gainLevelPharaoh()
	{
		currentLevel++;
		
		decimal step = 1;
		
		lastMaxRubyPerSymbol = bets[bets.Count-1] * rubyMults[rubyMults.Count-1] * idolRubyMult * 30;
		
		// After init the countdown is 0, so the first decrement gives -1 and nothing happens; it
		// only reaches 0 five levels after it was set to 5.
		if (--idolLevsToIncOldRubyMult == 0)
		{
			++idolRubyMult5LevsAgo;
		}
		
		idolIncRubyMult = idolDecBonusTimer = idolIncBonusMult = idolIncPurchaseBonus = false;
		if(currentLevel % 10 == 0)
		{
			// Listed levels get a special idol; any other tenth level, such as 10 or 20, raises
			// the ruby multiplier.
			switch (currentLevel) 
			{
				case 30:
				case 150:
				case 300:
				case 450:
				case 600:
				case 750:
				case 900:
					idolDecBonusTimer = true;
				break;
				case 70:
				case 200:
				case 350:
				case 500:
				case 650:
				case 800:
				case 950:
					idolIncBonusMult = true;
				break;
				case 100:
				case 250:
				case 400:
				case 550:
				case 700:
				case 850:
				case 1000:
					idolIncPurchaseBonus = true;
				break;
			}
			// Only allow one per level, check for only if no special init occurred in one of the switches.
			idolIncRubyMult = !(idolDecBonusTimer || idolIncBonusMult || idolIncPurchaseBonus);
		}

		if (idolIncRubyMult)
		{
			++idolRubyMult;
			idolLevsToIncOldRubyMult = 5;
		}

		// From the init value of 14400 the idol levels give 12600, 12000, 11400, 10200, 9600, 9300
		// and 9000 in turn.
		if (idolDecBonusTimer)
		{
			if (periodicIntervalSeconds > 12600)
			{
				periodicIntervalSeconds -= 1800;
			}
			else if (periodicIntervalSeconds > 11400)
			{
				periodicIntervalSeconds -= 600;
			}
			else if (periodicIntervalSeconds > 10200)
			{
				periodicIntervalSeconds -= 1200;
			}
			else if (periodicIntervalSeconds > 9600)
			{
				periodicIntervalSeconds -= 600;
			}
			else
			{
				periodicIntervalSeconds -= 300;
			}
		}

		// Adds 0.5 below 4 and 1 from 4: 1.5, 2, 2.5, 3, 3.5, 4, then 5. It then rebuilds the
		// wheel so its prizes use the new multiplier.
		if (idolIncBonusMult)
		{
			if (idolBonusMult < 4)
			{
				idolBonusMult += 0.5m;
			}
			else
			{
				idolBonusMult += 1;
			}

			initBonusWheelPharaoh();
		}

		// Raised from the 0.1 floor only when it is below it, then each grant adds 0.05; from the
		// init value 1 that gives 1.05.
		if (idolIncPurchaseBonus)
		{
			if (idolPurchaseBonus < 0.1m)
			{
				idolPurchaseBonus = 0.1m;
			}
			idolPurchaseBonus += 0.05m;
		}
		
		// At level 1 the remainder is -1, no case matches, and incMaxBet keeps the false that
		// init set.
		switch ((currentLevel - 2) % 12)
		{
			case 0:
			case 1:
			case 2:
			case 4:
			case 5:
			case 7:
			case 9:
			case 11:
				incMaxBet = true;
				break;
			case 3:
			case 6:
			case 8:
			case 10:
				incMaxBet = false;
				break;
		}

		// Adds one ruby multiplier and one bet together, which keeps rubyMults.Count equal to
		// bets.Count for rubyPerSymbol. The ruby step is 0.5 while there are fewer than 18 bets,
		// except at exactly 3, where it is 1.
		if (incRubyPerSymbol = incMaxBet)
		{
			step = 1;
			if(bets.Count < 18)
			{
				step = 0.5m;
			}
			if(bets.Count == 3)
			{
				step = 1;
			}
			rubyMults.Add(rubyMults[rubyMults.Count - 1] + step);

			// The lowest matching count wins: below 3 bets the step is 1, at 3 it is 2, 4–7 give
			// 5, 8–10 give 25, 11–18 give 50, 19 gives 100, 20 gives 150 and 21 up give 250. Level
			// 2 turns [1] into bets [1,2] and rubyMults [1,1.5].
			step = 250;
			if(bets.Count < 21)
			{
				step = 150;
			}
			if(bets.Count < 20)
			{
				step = 100;
			}
			if(bets.Count < 19)
			{
				step = 50;
			}
			if(bets.Count < 11)
			{
				step = 25;
			}
			if(bets.Count < 8)
			{
				step = 5;
			}
			if(bets.Count < 4)
			{
				step = 2;
			}
			if(bets.Count < 3)
			{
				step = 1;
			}
			bets.Add(bets[bets.Count - 1] + step);
		}
		
		maxRubyPerSymbol = (bets[bets.Count - 1] * rubyMults[rubyMults.Count - 1] * idolRubyMult * 30);

		levelCreditBonus = 0;
		// Levels without a new bet pay the running credit amount, which grows by 100 up to 5000.
		if (incLevelCreditBonus = !incMaxBet)
		{
			baseLevelCredits = Math.Min(baseLevelCredits + 100, 5000);
			levelCreditBonus = baseLevelCredits;
		}
		
		// Level 3 has bets [1,2,3] and last multiplier 2, so xpNeeded is 1000 + 3 × 2 × 1 × 30 ×
		// 10 = 2800.
		baseXpNeeded = (currentLevel - 2) * 1000;
		xpNeeded = baseXpNeeded + (bets[bets.Count - 1] * rubyMults[rubyMults.Count - 1] * idolRubyMult5LevsAgo * 30 * rubyCurveMult);

		if (currentLevel == 1)
		{
			xpNeeded = 600; // those long levels really break the back of the curve.
		}
		if (currentLevel == 2)
		{
			xpNeeded = 1500;
		}
	}

	/// <summary>
	/// Nine equally weighted wedges whose prizes are scaled by idolBonusMult and truncated to int:
	/// at 1.5 the 4000 wedge pays 6000.
	/// </summary>
	public static void initBonusWheelPharaoh()
	{
		bonusWheelRoller.clear();
		bonusWheelValues.Clear();
		int[] slotValues = {4000, 1500, 1000, 750, 500, 500, 500, 250, 250};
		for (int i = 0; i < slotValues.Length; i++)
		{
			bonusWheelValues.Add((int)(slotValues[i] * idolBonusMult));
			bonusWheelRoller.add(i, 1);
		}

		bonusWheelInitialized = true;
	}

	/// <summary>
	/// Ten seed bets starting at 500, extended by the ten-times-four-back rule to 30 entries,
	/// topping out at 10,000,000,000.
	/// </summary>
	private static void initEconForNoLimits()
	{
		currentLevel = 0;
		bets.Clear();
		bets.Add(500);
		bets.Add(1000);
		bets.Add(2500);
		bets.Add(5000);
		bets.Add(10000);
		bets.Add(15000);
		bets.Add(25000);
		bets.Add(50000);
		bets.Add(75000);
		bets.Add(100000);
		while (bets.Count < 30)
		{
			bets.Add(bets[bets.Count - 4] * 10);
		}
		initialCredits = 2000000;
		levelCreditBonus = 80000;
		periodicIntervalSeconds = 14400;
		xpThrottle = 0.000378m;
		xpNeeded = 0;
		secretGiftCredits = 500000;
		awardSecretCreditBonus = false;
		secretCreditBonusMin = 0;
		nextSecretCreditBonusLevel = 5;
		clubIncentiveMultiplier = 2000;
		moreGamesAmountPerInstall = 20000;
		level5GiftAmount = 2750000;
		gainLevelNoLimits();
	}

	/// <summary>
	/// Same throttle bands as the other tables, but the XP bands use &lt;=, so level 22 still adds
	/// 2,000,000. Level 1 needs 400000 and levels 2–4 double it to 3,200,000.
	/// </summary>
	private static void gainLevelNoLimits()
	{
		currentLevel++;

		xpThrottle = 0.000378m;
		if (currentLevel < 10)
		{
			xpThrottle = 0.087m;
		}
		if (currentLevel < 5)
		{
			xpThrottle = 0.117m;
		}

		if (currentLevel == 1)
		{
			xpNeeded = 400000;
		}
		else if (currentLevel <= 4)
		{
			xpNeeded *= 2;
		}
		else if (currentLevel <= 22)
		{
			xpNeeded += 2000000;
		}
		else if (currentLevel <= 33)
		{
			xpNeeded += 4000000;
		}
		else if (currentLevel <= 49)
		{
			xpNeeded += 7000000;
		}
		else if (currentLevel <= 74)
		{
			xpNeeded += 10000000;
		}
		else if (currentLevel <= 99)
		{
			xpNeeded += 15000000;
		}
		else
		{
			xpNeeded += 20000000;
		}
		// (level + 3) × 20000, capped at 2,000,000 from level 97.
		levelCreditBonus = Math.Min((currentLevel + 3) * 20000, 2000000);
		UpdateSecretGiftLevel();
	}

	/// <summary>
	/// Same weights as initBonusWheel, 10004 in total, with larger prizes.
	/// </summary>
	public static void initBonusWheelNoLimits()
	{
		bonusWheelRoller.clear();
		bonusWheelValues.Clear();
		int[] slotValues = { 10000000, 1500000, 1000000, 500000, 500000, 400000, 400000, 400000, 300000, 300000, 300000, 300000, 200000, 200000, 200000, 150000, 150000, 150000, 100000, 100000 };
		int[] slotOdds = { 10, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526 };
		if (BonusWheelManager.Instance != null)
		{
			bool hasMegaJackpot = BonusWheelManager.Instance.HasPurchasedJackpotWedge;
			if (hasMegaJackpot)
			{
				slotValues[slotValues.Length - 1] = slotValues[0];
				slotOdds[slotOdds.Length - 1] = slotOdds[0];
			}
		}
		for (int i = 0; i < slotValues.Length; i++)
		{
			bonusWheelValues.Add(slotValues[i]);
			bonusWheelRoller.add(i, slotOdds[i]);
		}

		bonusWheelInitialized = true;
	}

	/// <summary>
	/// Same threshold schedule as calculateSecretGiftNextLevelFavorites.
	/// </summary>
	private static void calculateSecretGiftNextLevelNoLimits()
	{
		if (currentLevel < 10)
			nextSecretCreditBonusLevel += 5;
		else if (currentLevel < 45)
			nextSecretCreditBonusLevel += 7;
		else if (currentLevel < 101)
			nextSecretCreditBonusLevel += 8;
		else if (currentLevel < 119)
			nextSecretCreditBonusLevel += 9;
		else if (currentLevel < 183)
			nextSecretCreditBonusLevel += 16;
		else if (currentLevel < 543)
			nextSecretCreditBonusLevel += 36;
		else
			nextSecretCreditBonusLevel += 67;
	}

	/// <summary>
	/// Same alternating steps as the Favorites bonus but from a first floor of 2,000,000.
	/// </summary>
	private static void calculateSecretCreditBonusNoLimits()
	{
		if(secretCreditBonusMin == 0)
		{
			secretCreditBonusMin = 2000000;
		}
		else
		{
			int coinAmtToAdd = bonusOddEven % 2 == 0 ? 250000 : 500000;
			bonusOddEven++;
			secretCreditBonusMin += coinAmtToAdd;
		}

		secretCreditBonus = Math.Truncate(Math.Max(secretCreditBonusMin, getSecretBonusContrib()));
	}

	/// <summary>
	/// Same 31-entry bet ladder as initEconForFavorites; the secret bonus starts at threshold 5
	/// with no floor.
	/// </summary>
	private static void initEconForDoubleUp()
	{
		currentLevel = 0;
		bets.Clear();
		bets.Add(250);
		bets.Add(500);
		bets.Add(1000);
		bets.Add(2500);
		bets.Add(5000);
		bets.Add(10000);
		bets.Add(15000);
		bets.Add(25000);
		bets.Add(50000);
		bets.Add(75000);
		bets.Add(100000);
		while (bets.Count < 31)
		{
			bets.Add(bets[bets.Count - 4] * 10);
		}
		initialCredits = 1000000;
		levelCreditBonus = 80000;
		periodicIntervalSeconds = 14400;
		xpThrottle = 0.000378m;
		xpNeeded = 0;
		secretGiftCredits = 500000;
		awardSecretCreditBonus = false;
		secretCreditBonusMin = 0;
		nextSecretCreditBonusLevel = 5;
		clubIncentiveMultiplier = 1000;
		moreGamesAmountPerInstall = 10000;
		level5GiftAmount = 2750000;
		gainLevelDoubleUp();
	}

	/// <summary>
	/// Through level 22 the XP path matches Shakespeare: 200000, 400000, 800000, 1,600,000, then
	/// +1,000,000 per level.
	/// </summary>
	private static void gainLevelDoubleUp()
	{
		currentLevel++;

		xpThrottle = 0.000378m;
		if (currentLevel < 10)
		{
			xpThrottle = 0.087m;
		}
		if (currentLevel < 5)
		{
			xpThrottle = 0.117m;
		}

		if (currentLevel == 1)
		{
			xpNeeded = 200000;
		}
		else if (currentLevel <= 4)
		{
			xpNeeded *= 2;
		}
		else if (currentLevel <= 22)
		{
			xpNeeded += 1000000;
		}
		else if (currentLevel <= 33)
		{
			xpNeeded += 2000000;
		}
		else if (currentLevel <= 49)
		{
			xpNeeded += 3500000;
		}
		else if (currentLevel <= 74)
		{
			xpNeeded += 5000000;
		}
		else if (currentLevel <= 99)
		{
			xpNeeded += 7500000;
		}
		else
		{
			xpNeeded += 10000000;
		}
		levelCreditBonus = Math.Min((currentLevel + 3) * 10000, 1000000);
		UpdateSecretGiftLevel();
	}

	/// <summary>
	/// Same prizes and weights as initBonusWheel.
	/// </summary>
	public static void initBonusWheelDoubleUp()
	{
		bonusWheelRoller.clear();
		bonusWheelValues.Clear();
		int[] slotValues = { 10000000, 750000, 500000, 250000, 250000, 200000, 200000, 200000, 150000, 150000, 150000, 150000, 100000, 100000, 100000, 75000, 75000, 75000, 50000, 50000 };
		int[] slotOdds = { 10, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526, 526 };
		if (BonusWheelManager.Instance != null)
		{
			bool hasMegaJackpot = BonusWheelManager.Instance.HasPurchasedJackpotWedge;
			if (hasMegaJackpot)
			{
				slotValues[slotValues.Length - 1] = slotValues[0];
				slotOdds[slotOdds.Length - 1] = slotOdds[0];
			}
		}
		for (int i = 0; i < slotValues.Length; i++)
		{
			bonusWheelValues.Add(slotValues[i]);
			bonusWheelRoller.add(i, slotOdds[i]);
		}

		bonusWheelInitialized = true;
	}

	private static void calculateSecretGiftNextLevelDoubleUp()
	{
		if (currentLevel < 10)
			nextSecretCreditBonusLevel += 5;
		else if (currentLevel < 45)
			nextSecretCreditBonusLevel += 7;
		else if (currentLevel < 101)
			nextSecretCreditBonusLevel += 8;
		else if (currentLevel < 119)
			nextSecretCreditBonusLevel += 9;
		else if (currentLevel < 183)
			nextSecretCreditBonusLevel += 16;
		else if (currentLevel < 543)
			nextSecretCreditBonusLevel += 36;
		else
			nextSecretCreditBonusLevel += 67;
	}

	/// <summary>
	/// Same as the Favorites bonus: first floor 1,000,000, then alternating steps of 250000 and
	/// 500000.
	/// </summary>
	private static void calculateSecretCreditBonusDoubleUp()
	{
		if(secretCreditBonusMin == 0)
		{
			secretCreditBonusMin = 1000000;
		}
		else
		{
			int coinAmtToAdd = bonusOddEven % 2 == 0 ? 250000 : 500000;
			bonusOddEven++;
			secretCreditBonusMin += coinAmtToAdd;
		}

		secretCreditBonus = Math.Truncate(Math.Max(secretCreditBonusMin, getSecretBonusContrib()));
	}
}
