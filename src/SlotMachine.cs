using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// One slot machine: its definition (reel strips, lines, pay table) read from the TextAsset
/// machines/&lt;MachineType&gt; in Resources, the queue of spin tokens (paid, bonus, free, respin and
/// tournament spins), and the result of the current spin: the stops, the symbols shown, the
/// features triggered and the wins.
/// </summary>
public class SlotMachine
{
	public enum SpinType
	{
		NONE = 0,
		NORMAL,
		BONUS,
		FREESPIN,
		RESPIN,
		TOURNAMENT
	}

	public enum MachineType
	{
		ReelsOne = 0,
		Tumble,
		Stacked,
		FiveStar,
		DoubleDiamond,
		MysteryStacks,
		BlazingSevens,
		ThunderBuffalo,
		GoldenDragon,
		FortunateWheel,
		Starburst,
		WomanDeluxe,
		Casino,
		Chicken,
		Werewolf,
		BirthdayParty
	}

	public const string SYMBOL_WILD = "wi";
	public const string SYMBOL_SCATTER = "sc";
	public const string SYMBOL_FREESPIN = "fs";
	public const string SYMBOL_MINIGAME = "mg";
	public const string SYMBOL_SPECIAL = "bo";
	public const string SYMBOL_JACKPOT = "jp";
	public const string SYMBOL_XP = "xp";
	public const string SYMBOL_POWER = "pu";
	public const string SYMBOL_BIBLE = "bi";

	/// <summary>
	/// Debug hack: every spin gets a full line of jackpot symbols.
	/// </summary>
	public static bool EasyJackpotHack = false;

	private const string DEFINITIONS_PATH = "machines/";
	/// <summary>
	/// Free spin, minigame and feature symbols trigger from this many on the reels.
	/// </summary>
	protected const int FEATURE_TRIGGER_COUNT = 3;
	/// <summary>
	/// A payout of this many times the spin's price is a big win.
	/// </summary>
	private const int BIG_WIN_FACTOR = 10;
	/// <summary>
	/// How many times the reels are spun again at most to meet what SlotsRNGGod forces or
	/// guarantees, and to meet what it only desires.
	/// </summary>
	private const int FORCED_RNG_REROLLS = 20;
	private const int DESIRED_RNG_REROLLS = 1;
	/// <summary>
	/// Tokens are played in this order: respins first, then free spins, bonus and tournament
	/// spins, and paid spins last.
	/// </summary>
	private static readonly SpinType[] TOKEN_ORDER = { SpinType.RESPIN, SpinType.FREESPIN, SpinType.BONUS, SpinType.TOURNAMENT, SpinType.NORMAL };

	#region Configuration
	public MachineType type;
	public int numberOfReels;
	public int numberOfRows;
	public int numberOfLines;
	/// <summary>
	/// One entry per line: the row the line crosses on each reel.
	/// </summary>
	public List<int[]> lineStrings = new List<int[]>();
	public List<string> allSymbols = new List<string>();
	public bool waysPay;
	/// <summary>
	/// The play price of one bet level with all lines played.
	/// </summary>
	public decimal betBaseMult = 1;

	protected string[][] reelStrips;
	/// <summary>
	/// Line (or ways) pays per symbol, indexed by the count of symbols less one, in line bets.
	/// </summary>
	protected Dictionary<string, decimal[]> pays = new Dictionary<string, decimal[]>();
	/// <summary>
	/// Scatter pays by count less one, in total bets.
	/// </summary>
	protected decimal[] scatterPays;
	/// <summary>
	/// Free spins awarded by the count of free spin symbols less one.
	/// </summary>
	protected int[] freespinAwards;
	#endregion

	#region Price
	public int lineLevelSelection;

	/// <summary>
	/// The price of the next paid spin: the selected bet on the selected lines, times the power-up
	/// multiplier while power spins run.
	/// </summary>
	public decimal currentPlayPrice
	{
		get { return PlayPriceForBetLevel(SlotsEngine.Instance.betLevelSelection) * SlotsEngine.Instance.power_up_mult; }
	}

	public decimal PlayPriceForBetLevel(decimal betLevel)
	{
		return PriceFor(betLevel, lineLevelSelection);
	}

	public void SetLineLevel(int lines)
	{
		lineLevelSelection = lines;
	}

	private decimal PriceFor(decimal betLevel, int lines)
	{
		if (waysPay)
		{
			return betLevel * betBaseMult;
		}
		return betLevel * betBaseMult * lines / numberOfLines;
	}
	#endregion

	#region Tokens
	private List<SpinRequest> tokens = new List<SpinRequest>();
	private int freespinSetCount;
	private decimal freespinSetBetLevel;

	public void InsertToken(SpinType spinType, decimal betLevel, int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			tokens.Add(new SpinRequest(spinType, betLevel));
		}
	}

	public SpinType NextToken()
	{
		SpinRequest next = FindNextToken();
		return next != null ? next.type : SpinType.NONE;
	}

	/// <summary>
	/// 0 when no token is queued.
	/// </summary>
	public decimal NextTokenBetLevel()
	{
		SpinRequest next = FindNextToken();
		return next != null ? next.betLevel : 0;
	}

	public int GetTokenCount(SpinType spinType)
	{
		int count = 0;
		foreach (SpinRequest token in tokens)
		{
			if (token.type == spinType)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Queues the last free spin set again, as many spins at the same bet.
	/// </summary>
	public void RetryFreespins()
	{
		InsertToken(SpinType.FREESPIN, freespinSetBetLevel, freespinSetCount);
	}

	private SpinRequest FindNextToken()
	{
		foreach (SpinType spinType in TOKEN_ORDER)
		{
			foreach (SpinRequest token in tokens)
			{
				if (token.type == spinType)
				{
					return token;
				}
			}
		}
		return null;
	}
	#endregion

	#region Spin state
	public SpinType spinType = SpinType.NONE;
	public decimal spinBetLevel;
	public int spinLineLevel;
	public int creditWinningsMult = 1;

	protected int[] stops;
	protected string[,] grid;

	public bool[] reelsLocked;
	public bool[,] symbolsLocked;
	public bool nudging = false;
	public int[] reelNudgeSteps;
	/// <summary>
	/// The reel whose stop makes the reels after it spin longer, because a feature needs only one
	/// more symbol; -1 when there is none.
	/// </summary>
	public int nearHitAfterReel = -1;

	public int numFreespinSymbols;
	public int numRubySymbols;
	protected int numMinigameSymbols;
	protected int numScatterSymbols;
	public int freespinsGained;

	public bool freespinFeatureTriggered;
	public bool minigameFeatureTriggered;
	public decimal minigameCreditValue;
	public decimal minigameHitCreditValue;
	public bool jackpotHit;

	public decimal[] lineCreditValues;
	public bool[,] slotWinningSymbols;
	public bool[,] scatterWinningSymbols;
	public List<bool[,]> waysWinningSymbols = new List<bool[,]>();
	public List<int> fullWinningLines = new List<int>();
	public decimal finalCreditPayout;
	public bool bigWin;

	/// <summary>
	/// Line, ways and scatter wins of the shown symbols before the multiplier.
	/// </summary>
	protected decimal winTotal;
	private decimal waysCreditValue;
	private decimal scatterCreditValue;

	public int sampleMG_Spins;
	private decimal sampleCreditsBet;
	private decimal sampleCreditsWon;
	#endregion

	#region Creation
	public static SlotMachine CreateMachine(MachineType machineType)
	{
		SlotMachine machine;
		switch (machineType)
		{
			case MachineType.Tumble:
				machine = new TumblerSlotMachine();
				break;
			case MachineType.GoldenDragon:
				machine = new GoldenDragonSlotMachine();
				break;
			case MachineType.FortunateWheel:
				machine = new FortunateWheelSlotMachine();
				break;
			case MachineType.WomanDeluxe:
				machine = new WomanDeluxeSlotMachine();
				break;
			case MachineType.Starburst:
				machine = new StarburstSlotMachine();
				break;
			case MachineType.Casino:
				machine = new CasinoSlotMachine();
				break;
			case MachineType.Chicken:
				machine = new ChickenSlotMachine();
				break;
			case MachineType.Werewolf:
				machine = new WerewolfSlotMachine();
				break;
			case MachineType.BirthdayParty:
				machine = new BirthdaySlotMachine();
				break;
			default:
				machine = new SlotMachine();
				break;
		}
		machine.type = machineType;

		TextAsset definition = Resources.Load(DEFINITIONS_PATH + machineType) as TextAsset;
		if (definition == null)
		{
			Debug.LogError("No machine definition " + DEFINITIONS_PATH + machineType + " in Resources");
		}
		machine.Load(Json.Deserialize(definition.text) as Dictionary<string, object>);
		// The reels show a first set of symbols before any spin.
		machine.SpinReels();
		return machine;
	}

	protected virtual void Load(Dictionary<string, object> definition)
	{
		numberOfReels = Convert.ToInt32(definition["reels"]);
		numberOfRows = Convert.ToInt32(definition["rows"]);
		betBaseMult = Convert.ToDecimal(definition["betBaseMult"]);
		waysPay = (bool)definition["waysPay"];

		foreach (object line in (List<object>)definition["lines"])
		{
			string rows = (string)line;
			int[] lineRows = new int[rows.Length];
			for (int reel = 0; reel < rows.Length; reel++)
			{
				lineRows[reel] = rows[reel] - '0';
			}
			lineStrings.Add(lineRows);
		}
		numberOfLines = lineStrings.Count;
		lineLevelSelection = numberOfLines;
		spinLineLevel = numberOfLines;

		List<object> strips = (List<object>)definition["strips"];
		reelStrips = new string[strips.Count][];
		for (int reel = 0; reel < strips.Count; reel++)
		{
			reelStrips[reel] = ((List<object>)strips[reel]).ConvertAll(symbol => (string)symbol).ToArray();
		}

		foreach (KeyValuePair<string, object> pay in (Dictionary<string, object>)definition["pays"])
		{
			pays.Add(pay.Key, ((List<object>)pay.Value).ConvertAll(value => Convert.ToDecimal(value)).ToArray());
		}
		scatterPays = ((List<object>)definition["scatterPays"]).ConvertAll(value => Convert.ToDecimal(value)).ToArray();
		freespinAwards = ((List<object>)definition["freespins"]).ConvertAll(value => Convert.ToInt32(value)).ToArray();
		allSymbols = ((List<object>)definition["symbols"]).ConvertAll(symbol => (string)symbol);

		stops = new int[numberOfReels];
		grid = new string[numberOfReels, numberOfRows];
		reelsLocked = new bool[numberOfReels];
		symbolsLocked = new bool[numberOfReels, numberOfRows];
		reelNudgeSteps = new int[numberOfReels];
		lineCreditValues = new decimal[numberOfLines];
		slotWinningSymbols = new bool[numberOfReels, numberOfRows];
		scatterWinningSymbols = new bool[numberOfReels, numberOfRows];
	}
	#endregion

	#region Symbols
	/// <summary>
	/// Rows 0 to numberOfRows - 1 are the symbols shown. Any other row, such as -1 and numberOfRows
	/// around the window or the rows of the motion-blur wheel, is read from the reel strip around
	/// the stop, wrapping at both ends.
	/// </summary>
	public string GetSymbol(int reel, int row)
	{
		if (row >= 0 && row < numberOfRows)
		{
			return grid[reel, row];
		}
		return StripSymbol(reel, stops[reel] + row);
	}

	public void SetSymbol(int reel, int row, string symbol)
	{
		grid[reel, row] = symbol;
	}

	public bool IsWild(string symbol)
	{
		return symbol == SYMBOL_WILD;
	}

	/// <summary>
	/// A symbol that pays on lines by itself; wilds and feature symbols are not line symbols.
	/// </summary>
	public bool IsLineSymbol(string symbol)
	{
		return !IsWild(symbol) && pays.ContainsKey(symbol);
	}

	protected string StripSymbol(int reel, int position)
	{
		string[] strip = reelStrips[reel];
		int index = position % strip.Length;
		if (index < 0)
		{
			index += strip.Length;
		}
		return strip[index];
	}

	protected int MiddleRow
	{
		get { return numberOfRows / 2; }
	}

	protected int CountSymbol(string symbol)
	{
		int count = 0;
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			for (int row = 0; row < numberOfRows; row++)
			{
				if (grid[reel, row] == symbol)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// The first row of the reel showing the symbol, or -1.
	/// </summary>
	protected int RowOfSymbol(int reel, string symbol)
	{
		for (int row = 0; row < numberOfRows; row++)
		{
			if (grid[reel, row] == symbol)
			{
				return row;
			}
		}
		return -1;
	}

	protected decimal SpinPrice()
	{
		return PriceFor(spinBetLevel, spinLineLevel);
	}
	#endregion

	#region Spinning
	/// <summary>
	/// Takes the next token and spins the reels: each unlocked reel stops at a random place on its
	/// strip. On paid spins the reels are spun again until the result is what SlotsRNGGod asks
	/// for: up to 20 times for a forced loss or a guaranteed hit, once for a desired result.
	/// </summary>
	public void RunMachineReelsSpinning()
	{
		SpinRequest token = FindNextToken();
		tokens.Remove(token);
		spinType = token.type;
		// A token queued without a bet (bonus spins) plays at the lowest bet.
		spinBetLevel = token.betLevel > 0 ? token.betLevel : Economy.getBet(0);
		spinLineLevel = lineLevelSelection;
		creditWinningsMult = SpinMultiplier();

		SlotsRNGGod.EventControl control = RollEventControl();
		int rerolls = (control & (SlotsRNGGod.EventControl.FORCE_LOSS | SlotsRNGGod.EventControl.GUARANTEE_EARLY_SESSION_HIT)) != 0
			? FORCED_RNG_REROLLS
			: DESIRED_RNG_REROLLS;
		for (int roll = 0; ; roll++)
		{
			SpinReels();
			Tally();
			if (roll >= rerolls || Satisfies(control))
			{
				break;
			}
		}
	}

	protected virtual int SpinMultiplier()
	{
		return spinType == SpinType.NORMAL ? (int)SlotsEngine.Instance.power_up_mult : 1;
	}

	/// <summary>
	/// Stops every unlocked reel at a random place on its strip and shows the symbols there.
	/// </summary>
	protected virtual void SpinReels()
	{
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			if (reelsLocked[reel])
			{
				continue;
			}
			stops[reel] = UnityEngine.Random.Range(0, reelStrips[reel].Length);
			for (int row = 0; row < numberOfRows; row++)
			{
				grid[reel, row] = StripSymbol(reel, stops[reel] + row);
			}
		}
	}

	/// <summary>
	/// Paid spins are steered only while SlotsRNGGod is enabled: a loss at a high balance or during
	/// power spins, a hit after a recent purchase, for new players and early in the session.
	/// </summary>
	private SlotsRNGGod.EventControl RollEventControl()
	{
		if (spinType != SpinType.NORMAL || !SlotsRNGGod.isMasterEnabled())
		{
			return SlotsRNGGod.EventControl.NATURAL;
		}
		if (SlotsRNGGod.highBalanceLoss() || SlotsRNGGod.powerSpinLoss())
		{
			return SlotsRNGGod.EventControl.FORCE_LOSS;
		}

		SlotsRNGGod.EventControl control = SlotsRNGGod.EventControl.NATURAL;
		if (SlotsRNGGod.recentPurchaseSpins > 0)
		{
			SlotsRNGGod.recentPurchaseSpins--;
			control |= SlotsRNGGod.EventControl.DESIRE_HIT;
		}
		if (App.Player.level <= SlotsRNGGod.maxFTUXLevel)
		{
			SlotsRNGGod.ftuxSpins++;
			control |= SlotsRNGGod.EventControl.DESIRE_HIT;
		}
		if (SlotsRNGGod.earlySessionSpins < SlotsEngine.Instance.earlySessionSpins)
		{
			SlotsRNGGod.earlySessionSpins++;
			control |= SlotsRNGGod.EventControl.GUARANTEE_EARLY_SESSION_HIT;
		}
		return control;
	}

	private bool Satisfies(SlotsRNGGod.EventControl control)
	{
		bool hit = winTotal > 0;
		bool freespin = freespinsGained > 0;
		bool minigame = numMinigameSymbols >= FEATURE_TRIGGER_COUNT;

		if ((control & (SlotsRNGGod.EventControl.FORCE_LOSS | SlotsRNGGod.EventControl.DESIRE_MISS)) != 0 && (hit || freespin || minigame))
			return false;
		if ((control & (SlotsRNGGod.EventControl.DESIRE_HIT | SlotsRNGGod.EventControl.GUARANTEE_EARLY_SESSION_HIT)) != 0 && !hit)
			return false;
		if ((control & SlotsRNGGod.EventControl.DESIRE_FREESPIN) != 0 && !freespin)
			return false;
		if ((control & SlotsRNGGod.EventControl.DESIRE_NO_FREESPIN) != 0 && freespin)
			return false;
		if ((control & SlotsRNGGod.EventControl.DESIRE_MINIGAME) != 0 && !minigame)
			return false;
		if ((control & SlotsRNGGod.EventControl.DESIRE_NO_MINIGAME) != 0 && minigame)
			return false;
		return true;
	}
	#endregion

	#region Stopped
	/// <summary>
	/// Sets the results the post-spin reads: free spins (queued as tokens), the minigame, and the
	/// machine's own respins and features.
	/// </summary>
	public void RunMachineReelsStopped()
	{
		// Free spins won during free spins add to the running set instead of starting a new one.
		freespinFeatureTriggered = freespinsGained > 0 && spinType != SpinType.FREESPIN;
		if (freespinsGained > 0)
		{
			if (freespinFeatureTriggered)
			{
				freespinSetCount = 0;
				freespinSetBetLevel = spinBetLevel;
			}
			freespinSetCount += freespinsGained;
			InsertToken(SpinType.FREESPIN, spinBetLevel, freespinsGained);
		}

		minigameFeatureTriggered = numMinigameSymbols >= FEATURE_TRIGGER_COUNT;
		minigameCreditValue = 0;
		minigameHitCreditValue = 0;

		OnReelsStopped();
	}

	protected virtual void OnReelsStopped()
	{
	}
	#endregion

	#region Tally and payout
	/// <summary>
	/// Counts the feature symbols shown and scores the wins; called again whenever symbols are
	/// changed after the spin.
	/// </summary>
	public void Tally()
	{
		numFreespinSymbols = CountSymbol(SYMBOL_FREESPIN);
		numMinigameSymbols = CountSymbol(SYMBOL_MINIGAME);
		numScatterSymbols = CountSymbol(SYMBOL_SCATTER);
		numRubySymbols = CountSymbol(SYMBOL_XP);
		freespinsGained = numFreespinSymbols > 0 ? freespinAwards[Math.Min(numFreespinSymbols, freespinAwards.Length) - 1] : 0;

		int jackpotReels = 0;
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			if (RowOfSymbol(reel, SYMBOL_JACKPOT) >= 0)
			{
				jackpotReels++;
			}
		}
		jackpotHit = jackpotReels == numberOfReels;

		nearHitAfterReel = FindNearHitReel();

		Array.Clear(lineCreditValues, 0, lineCreditValues.Length);
		Array.Clear(slotWinningSymbols, 0, slotWinningSymbols.Length);
		Array.Clear(scatterWinningSymbols, 0, scatterWinningSymbols.Length);
		waysWinningSymbols.Clear();
		fullWinningLines.Clear();
		waysCreditValue = 0;
		scatterCreditValue = 0;

		if (waysPay)
		{
			ScoreWays();
		}
		else
		{
			ScoreLines();
		}
		ScoreScatters();

		winTotal = waysCreditValue + scatterCreditValue;
		foreach (decimal lineValue in lineCreditValues)
		{
			winTotal += lineValue;
		}
	}

	/// <summary>
	/// The payout of the spin: the line, ways and scatter wins times the multiplier, plus what the
	/// minigame and the machine's feature paid.
	/// </summary>
	public void RunMachinePayout()
	{
		Tally();
		finalCreditPayout = winTotal * creditWinningsMult + minigameCreditValue + minigameHitCreditValue;
		bigWin = finalCreditPayout >= SpinPrice() * BIG_WIN_FACTOR;

		sampleMG_Spins++;
		if (spinType == SpinType.NORMAL)
		{
			sampleCreditsBet += SpinPrice() * creditWinningsMult;
		}
		sampleCreditsWon += finalCreditPayout;

		OnPayout();
	}

	protected virtual void OnPayout()
	{
	}

	public void PrintSampling()
	{
		Debug.Log(type + " sampled " + sampleMG_Spins + " spins: bet " + sampleCreditsBet + ", won " + sampleCreditsWon
			+ (sampleCreditsBet > 0 ? ", return " + (sampleCreditsWon / sampleCreditsBet).ToString("P1") : string.Empty));
	}

	private decimal Pay(string symbol, int count)
	{
		decimal[] symbolPays;
		if (count <= 0 || !pays.TryGetValue(symbol, out symbolPays))
		{
			return 0;
		}
		return symbolPays[Math.Min(count, symbolPays.Length) - 1];
	}

	/// <summary>
	/// Each played line pays from the left for its first symbol, wilds standing in for it; a run of
	/// wilds alone pays as wilds when that is more.
	/// </summary>
	private void ScoreLines()
	{
		decimal lineBet = spinBetLevel * betBaseMult / numberOfLines;
		for (int line = 0; line < spinLineLevel && line < numberOfLines; line++)
		{
			int[] rows = lineStrings[line];

			int wildCount = 0;
			while (wildCount < numberOfReels && IsWild(grid[wildCount, rows[wildCount]]))
			{
				wildCount++;
			}

			string symbol = wildCount < numberOfReels ? grid[wildCount, rows[wildCount]] : SYMBOL_WILD;
			int count = wildCount;
			if (IsLineSymbol(symbol))
			{
				while (count < numberOfReels && (grid[count, rows[count]] == symbol || IsWild(grid[count, rows[count]])))
				{
					count++;
				}
			}

			decimal win = Pay(symbol, count);
			if (Pay(SYMBOL_WILD, wildCount) > win)
			{
				win = Pay(SYMBOL_WILD, wildCount);
				count = wildCount;
			}
			if (win <= 0)
			{
				continue;
			}

			lineCreditValues[line] = win * lineBet;
			for (int reel = 0; reel < count; reel++)
			{
				slotWinningSymbols[reel, rows[reel]] = true;
			}
			if (count == numberOfReels)
			{
				fullWinningLines.Add(line);
			}
		}
	}

	/// <summary>
	/// Each line symbol pays for its run of reels from the left, once per way: the product of how
	/// many times it (or a wild) shows on each reel of the run.
	/// </summary>
	private void ScoreWays()
	{
		foreach (string symbol in pays.Keys)
		{
			if (!IsLineSymbol(symbol))
			{
				continue;
			}

			bool[,] mask = new bool[numberOfReels, numberOfRows];
			decimal ways = 1;
			int reel = 0;
			for (; reel < numberOfReels; reel++)
			{
				int hits = 0;
				for (int row = 0; row < numberOfRows; row++)
				{
					if (grid[reel, row] == symbol || IsWild(grid[reel, row]))
					{
						mask[reel, row] = true;
						hits++;
					}
				}
				if (hits == 0)
				{
					break;
				}
				ways *= hits;
			}

			decimal win = Pay(symbol, reel) * ways * spinBetLevel;
			if (win <= 0)
			{
				continue;
			}

			waysCreditValue += win;
			waysWinningSymbols.Add(mask);
			for (int r = 0; r < numberOfReels; r++)
			{
				for (int row = 0; row < numberOfRows; row++)
				{
					slotWinningSymbols[r, row] |= mask[r, row];
				}
			}
		}
	}

	/// <summary>
	/// Scatters pay anywhere on the reels, in total bets.
	/// </summary>
	private void ScoreScatters()
	{
		if (numScatterSymbols == 0)
		{
			return;
		}
		scatterCreditValue = scatterPays[Math.Min(numScatterSymbols, scatterPays.Length) - 1] * SpinPrice();
		if (scatterCreditValue <= 0)
		{
			return;
		}
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			for (int row = 0; row < numberOfRows; row++)
			{
				scatterWinningSymbols[reel, row] = grid[reel, row] == SYMBOL_SCATTER;
			}
		}
	}

	/// <summary>
	/// The reel on which a free spin, minigame or scatter symbol shows for the second-last time a
	/// trigger needs, with reels still to come.
	/// </summary>
	private int FindNearHitReel()
	{
		int nearHit = -1;
		foreach (string symbol in new string[] { SYMBOL_FREESPIN, SYMBOL_MINIGAME, SYMBOL_SCATTER })
		{
			int reelsWithSymbol = 0;
			for (int reel = 0; reel < numberOfReels - 1; reel++)
			{
				if (RowOfSymbol(reel, symbol) >= 0)
				{
					reelsWithSymbol++;
				}
				if (reelsWithSymbol == FEATURE_TRIGGER_COUNT - 1)
				{
					if (nearHit < 0 || reel < nearHit)
					{
						nearHit = reel;
					}
					break;
				}
			}
		}
		return nearHit;
	}
	#endregion

	#region Injectors
	/// <summary>
	/// Puts a feature symbol (power, ruby, bible) in place of a line symbol that is not part of a
	/// win; false when there is no such place.
	/// </summary>
	public bool AddGameFeatureSymbol(string symbol)
	{
		List<int> places = new List<int>();
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			for (int row = 0; row < numberOfRows; row++)
			{
				if (IsLineSymbol(grid[reel, row]) && !slotWinningSymbols[reel, row] && !symbolsLocked[reel, row])
				{
					places.Add(reel * numberOfRows + row);
				}
			}
		}
		if (places.Count == 0)
		{
			return false;
		}

		int place = places[UnityEngine.Random.Range(0, places.Count)];
		grid[place / numberOfRows, place % numberOfRows] = symbol;
		if (symbol == SYMBOL_XP)
		{
			numRubySymbols++;
		}
		return true;
	}

	/// <summary>
	/// Jackpot symbols on the middle row of the first reels; on every reel they hit the jackpot.
	/// </summary>
	public void AddJackpotSymbols(int count)
	{
		for (int reel = 0; reel < count && reel < numberOfReels; reel++)
		{
			grid[reel, MiddleRow] = SYMBOL_JACKPOT;
		}
		Tally();
	}

	public void AddScatter()
	{
		PlaceOnFirstReels(SYMBOL_SCATTER, FEATURE_TRIGGER_COUNT);
	}

	public void AddFreespinScatter()
	{
		PlaceOnFirstReels(SYMBOL_FREESPIN, FEATURE_TRIGGER_COUNT);
	}

	public void AddMinigameScatter()
	{
		PlaceOnFirstReels(SYMBOL_MINIGAME, FEATURE_TRIGGER_COUNT);
	}

	/// <summary>
	/// Debug: wilds on the middle row of the first count reels.
	/// </summary>
	public void SetWildCount(int count)
	{
		for (int reel = 0; reel < count && reel < numberOfReels; reel++)
		{
			grid[reel, MiddleRow] = SYMBOL_WILD;
		}
	}

	/// <summary>
	/// Debug: the given symbols across the middle row, one per reel.
	/// </summary>
	public void DebugSetFixedSlotResults(string[] results)
	{
		for (int reel = 0; reel < results.Length && reel < numberOfReels; reel++)
		{
			grid[reel, MiddleRow] = results[reel];
		}
	}

	private void PlaceOnFirstReels(string symbol, int count)
	{
		for (int reel = 0; reel < count && reel < numberOfReels; reel++)
		{
			grid[reel, 0] = symbol;
		}
	}
	#endregion
}
