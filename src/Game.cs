using UnityEngine;

/// <summary>
/// The game's shared state across scenes and systems: the scene and machine in play, the
/// machine's jackpots, tournament play, bonus spins, double XP, the double-up amount and the
/// number formats of the labels. The scene in play is set by the scene that starts.
/// </summary>
public static class Game
{
	public enum GameScenes
	{
		mainMenu,
		lobby,
		game
	}

	/// <summary>
	/// The double-up: what the last spins won and the player may try to double.
	/// </summary>
	public static class DubZilch
	{
		public static decimal last_awarded_amount;
		public static bool cheat;

		/// <summary>The debug switch of the double-up cheat.</summary>
		public static void CheatToggle()
		{
			cheat = !cheat;
		}
	}

	/// <summary>The spins a buy-in tournament gives.</summary>
	public const int TOURNAMENT_SPINS = 50;

	public static string numberFormat = "#,##0.##";
	public static string numberFormatInt = "#,##0";
	public static bool useMetricDisplay = false;

	public static GameScenes currentScene = GameScenes.mainMenu;
	/// <summary>The scene that was left by the last scene load.</summary>
	public static string lastSceneLoaded;
	public static string levelName;
	public static bool playing_miniGame;

	public static ProgressiveJackpot jackpot;
	public static bool progressiveJackPot;
	public static int jackpotSeed;
	public static int bibleJackpotLevelIndex;

	public static int numberOfBonusSpins = 5;
	public static int double_xp_spins;

	/// <summary>
	/// Multipliers of a buy-in tournament's fee by finishing place (0 is the first place): the
	/// credits paid and the experience given.
	/// </summary>
	public static decimal[] tournamentPayoutMults = { 25m, 15m, 10m, 6m, 5m, 4m, 3m, 3m, 2m, 2m, 1m };
	public static decimal[] tournamentExpMults = { 10m, 8m, 6m, 5m, 4m, 3m, 3m, 2m, 2m, 2m, 1.5m };

	public static bool wasPlayingTournamentMode;
	public static TournamentPlayer tournamentPlayer = new TournamentPlayer();
	/// <summary>The tournament spins left to play.</summary>
	public static int tournamentSpins;
	private static bool _tournamentMode;

	/// <summary>
	/// Turning tournament mode on starts a new tournament: a fresh score and all its spins.
	/// </summary>
	public static bool tournamentMode
	{
		get
		{
			return _tournamentMode;
		}
		set
		{
			if (value && !_tournamentMode)
			{
				tournamentPlayer = new TournamentPlayer();
				tournamentSpins = TOURNAMENT_SPINS;
			}
			_tournamentMode = value;
		}
	}

	/// <summary>Counts a played tournament spin; the tournament ends with its last spin.</summary>
	public static void playedTournamentSpin()
	{
		tournamentSpins--;
		if (tournamentSpins <= 0)
		{
			tournamentMode = false;
		}
	}

	/// <summary>The experience multiplier of a finishing place; places past the table get the last one.</summary>
	public static decimal getTournamentExp(int rank)
	{
		return tournamentExpMults[Mathf.Clamp(rank, 0, tournamentExpMults.Length - 1)];
	}

	/// <summary>
	/// Gives the bonus spins to the current machine; switching machines carries them over. With
	/// the extra bonus spins special there are twice as many. They count for the bonus spins
	/// daily goal.
	/// </summary>
	public static void InitBonusSpins()
	{
		numberOfBonusSpins = SpecialsManager.IsActive(SpecialsManager.extra_bonus_spins) ? 10 : 5;
		MonoSingletonSelfGenerating<SlotsEngine>.Instance.ActivateBonusSpins(numberOfBonusSpins);
		DailyGoalsManager.sendEvent(GoalType.Collect, 5, numberOfBonusSpins);
	}
}
