/*
 * Builds the slots daily-goal catalogue. LoadDefinition registers goals through AddGoal, each with
 * an identifier, a goal type, numeric settings, an optional reward list, a string value, a UI
 * style, and optional parameter and condition names. Which goals exist depends on the running game
 * and on whether contacts exist. The reward lists and the win threshold come from static methods
 * that branch on the same game into a Favorites tier, a SlotsBest tier and a shared default. The
 * identifiers are the keys the helper class matches for localization, parameters and dispatch, so
 * renaming one here means renaming it there too.
 */
using UnityEngine;

public class SlotsGameplayGoalSet : GoalSet
{
	public const string GOAL_COLLECT_BONUS_CREDITS = "goal_collect_bonus_credits";

	public const string GOAL_PLAY_MACHINES = "goal_play_machines";

	public const string GOAL_PLAY_10_TIMES = "goal_play_10_times";

	public const string GOAL_MAKE_MAX_BET = "goal_make_max_bet";

	public const string GOAL_MAKE_BET_OVER = "goal_make_bet_over";

	public const string GOAL_SMS_INVITE = "goal_sms_invite";

	public const string GOAL_SUBSCRIBE_BY_EMAIL = "goal_subscribe_by_email";

	public const string GOAL_PURCHASE = "goal_purchase";

	public const string GOAL_BIG_WIN = "goal_big_win";

	public const string GOAL_BONUS_SPINS = "goal_bonus_spins";

	public const string GOAL_HEAVENLY_GATE = "goal_heavenly_gate";

	public const string GOAL_WIN_OVER_LIMIT = "goal_win_over_limit";

	public const string GOAL_FACEBOOK_ACTION = "goal_facebook_action";

	public const string GOAL_POST_A_TWEET = "goal_post_tweet";

	/// <summary>
	/// These three keys are localization texts the helper picks from the Facebook task, not goals
	/// registered here.
	/// </summary>
	public const string KEY_FACEBOOK_LOADING = "goal_facebook_loading";

	public const string KEY_FACEBOOK_CONNECT = "goal_facebook_connect";

	public const string KEY_FACEBOOK_INVITE = "goal_facebook_invite";

	/// <summary>
	/// The helper's tweet dispatch reads this static field as the image path.
	/// </summary>
	public static string TwitterPathToImage;

	public override void LoadDefinition()
	{
		AddGoal(new GoalInfo("goal_collect_bonus_credits", GoalType.Collect, 1, 100, 1, 0, null, "1", 1, false, GoalUIType.Text, null, null, string.Empty, false));
		// The SMS invite goal is added only if contacts exist when the definition loads.
		if (pririto.plugins.ContactsPlugin.ContactsExist())
		{
			AddGoal(new GoalInfo("goal_sms_invite", GoalType.Action, 2, 20, 0, 0, null, "1", 1, false, GoalUIType.DefaultButton, null, null, string.Empty, false));
		}
		// The "machine_diff" parameter makes compareParameter keep a list of distinct machines, so
		// only machines not yet played count toward progress.
		AddGoal(new GoalInfo("goal_play_machines", GoalType.Play, 2, 20, 6, 0, null, "3", 1, false, GoalUIType.Text, new string[1]
		{
			"machine_diff"
		}, null, string.Empty, false));
		// The "machine" parameter gets a random available level from the helper's getParameter,
		// and the task text names that level.
		AddGoal(new GoalInfo("goal_play_10_times", GoalType.Play, 2, 25, 6, 0, null, "10", 1, false, GoalUIType.Text, new string[1]
		{
			"machine"
		}, null, string.Empty, false));
		// Only SlotsBest gets the bet-over goal.
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsBest)
		{
			AddGoal(new GoalInfo("goal_make_bet_over", GoalType.Get, 2, 25, 2, 0, null, "1000000", 1, false, GoalUIType.Text, null, null, "Make a bet over {0}", false));
		}
		// The max-bet goal is skipped for PresidentObamaSlots, Favorites and SlotsBest. SlotsBest
		// therefore gets only the bet-over goal, and the other two get neither.
		if (SlotsApp.getGame() != SlotsApp.GameNames.PresidentObamaSlots && SlotsApp.getGame() != SlotsApp.GameNames.Favorites && SlotsApp.getGame() != SlotsApp.GameNames.SlotsBest)
		{
			AddGoal(new GoalInfo("goal_make_max_bet", GoalType.Get, 2, 25, 10, 0, null, "1", 1, false, GoalUIType.Text, null, null, string.Empty, false));
		}
		string[] conditions = new string[1]
		{
			"email"
		};
		// The array goes in the condition slot, where availableConditions offers the goal only
		// while the player's email is empty.
		AddGoal(new GoalInfo("goal_subscribe_by_email", GoalType.Action, 2, 30, 0, 0, null, "1", 1, false, GoalUIType.DefaultButton, null, conditions, string.Empty, false));
		// Only SlotsHeaven adds this goal, with a fixed list of nine rewards from 600 to 1000.
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsHeaven)
		{
			int[] rewards = new int[9]
			{
				600,
				650,
				700,
				750,
				800,
				850,
				900,
				950,
				1000
			};
			AddGoal(new GoalInfo("goal_heavenly_gate", GoalType.Play, 2, 25, 7, 0, rewards, "1", 1, false, GoalUIType.Text, null, null, string.Empty, false));
		}
		// These four goals take their reward lists, and the win-over-limit goal its threshold,
		// from the per-game methods below.
		AddGoal(new GoalInfo("goal_purchase", GoalType.Purchase, 3, 10, 0, 0, PurchaseGoalRewards(), "1", 1, false, GoalUIType.DefaultButton, null, null, string.Empty, false));
		AddGoal(new GoalInfo("goal_big_win", GoalType.Get, 3, 35, 3, 0, BigWinGoalRewards(), "1", 1, false, GoalUIType.Text, null, null, string.Empty, false));
		AddGoal(new GoalInfo("goal_bonus_spins", GoalType.Collect, 3, 25, 5, 0, BonusSpingsGoalRewards(), "10", 1, false, GoalUIType.Text, null, null, string.Empty, false));
		AddGoal(new GoalInfo("goal_win_over_limit", GoalType.Get, 3, 5, 8, 0, WinOverLimitRewards(), WinOverLimitAmount(), 1, false, GoalUIType.Text, null, null, string.Empty, false));
		// The variable is reused, but this array goes in the parameter slot, the same slot
		// "machine_diff" uses, so getParameter fills it with the Facebook plugin's current task.
		conditions = new string[1]
		{
			"FacebookAvailableTask"
		};
		AddGoal(new GoalInfo("goal_facebook_action", GoalType.Action, 2, 30, 0, 0, null, "1", 1, false, GoalUIType.FacebookButton, conditions, null, string.Empty, false));
		AddGoal(new GoalInfo("goal_post_tweet", GoalType.Action, 2, 25, 0, 0, null, "1", 1, false, GoalUIType.TwitterButton, null, null, string.Empty, false));
	}

	/// <summary>
	/// Returns nine rewards: 260000 to 340000 in steps of 10000 for Favorites, exactly half of
	/// those for SlotsBest, and 600 to 1000 in steps of 50 for every other game.
	/// </summary>
	public static int[] BonusSpingsGoalRewards()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites)
		{
			return new int[9]
			{
				260000,
				270000,
				280000,
				290000,
				300000,
				310000,
				320000,
				330000,
				340000
			};
		}
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsBest)
		{
			return new int[9]
			{
				130000,
				135000,
				140000,
				145000,
				150000,
				155000,
				160000,
				165000,
				170000
			};
		}
		return new int[9]
		{
			600,
			650,
			700,
			750,
			800,
			850,
			900,
			950,
			1000
		};
	}

	/// <summary>
	/// Returns three rewards: 150000 to 250000 for Favorites, half of those for SlotsBest, and 350
	/// to 450 otherwise.
	/// </summary>
	public static int[] BigWinGoalRewards()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites)
		{
			return new int[3]
			{
				150000,
				200000,
				250000
			};
		}
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsBest)
		{
			return new int[3]
			{
				75000,
				100000,
				125000
			};
		}
		return new int[3]
		{
			350,
			400,
			450
		};
	}

	/// <summary>
	/// Returns seven rewards rising in equal steps: 440000 to 560000 for Favorites, half of those
	/// for SlotsBest, and 2200 to 2800 otherwise.
	/// </summary>
	public static int[] PurchaseGoalRewards()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites)
		{
			return new int[7]
			{
				440000,
				460000,
				480000,
				500000,
				520000,
				540000,
				560000
			};
		}
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsBest)
		{
			return new int[7]
			{
				220000,
				230000,
				240000,
				250000,
				260000,
				270000,
				280000
			};
		}
		return new int[7]
		{
			2200,
			2300,
			2400,
			2500,
			2600,
			2700,
			2800
		};
	}

	/// <summary>
	/// Returns the threshold as a string, since GoalInfo takes this value as text. Unlike the
	/// reward lists, SlotsBest's 1000000 is higher than the 600000 for Favorites.
	/// </summary>
	public static string WinOverLimitAmount()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites)
		{
			return 600000.ToString();
		}
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsBest)
		{
			return 1000000.ToString();
		}
		return 5000.ToString();
	}

	/// <summary>
	/// Returns seven rewards: 370000 to 430000 for Favorites, half of those for SlotsBest, and 1700
	/// to 2300 in steps of 100 otherwise.
	/// </summary>
	public static int[] WinOverLimitRewards()
	{
		if (SlotsApp.getGame() == SlotsApp.GameNames.Favorites)
		{
			return new int[7]
			{
				370000,
				380000,
				390000,
				400000,
				410000,
				420000,
				430000
			};
		}
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsBest)
		{
			return new int[7]
			{
				185000,
				190000,
				195000,
				200000,
				205000,
				210000,
				215000
			};
		}
		return new int[7]
		{
			1700,
			1800,
			1900,
			2000,
			2100,
			2200,
			2300
		};
	}
}
