/*
 * Supplies the slots-specific answers the daily-goal manager asks for: whether goals are unlocked,
 * which goals may be offered, parameter values for new goals, localized task text, what tapping a
 * goal does, how an event value is matched against a goal's stored value, and how a reward is
 * paid. Goals are defined by identifier and parameter name in the goal set, and this helper fills
 * in and reads those parameters. The identifier and parameter strings here must therefore match
 * the ones there.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using pririto.plugins;
using UnityEngine;

public class SlotsDailyGoalsHelper : DailyGoalHelper
{
	public override bool isDailyGoalsAvailable()
	{
		// Availability is delegated to the feature locker under the DAILY_GOALS key.
		return FeatureLocker.IsFeatureUnlocked("DAILY_GOALS", 8);
	}

	public override bool availableConditions(string goalId, string[] conditions)
	{
		if (conditions != null)
		{
			for (int i = 0; i < conditions.Length; i++)
			{
				// The first "email" condition decides on its own: the goal is offered only while
				// the player's stored email is empty. Any other condition string never blocks a
				// goal.
				if (conditions[i] == "email")
				{
					return App.Player.Email == string.Empty;
				}
			}
		}
		return true;
	}

	public override object getParameter(string parameter)
	{
		if (parameter == "machine")
		{
			// A "machine" goal gets a random level that is available now. A "machine_diff" goal
			// starts from an empty string that compareParameter later extends.
			return getRandomMachine();
		}
		if (parameter == "machine_diff")
		{
			return string.Empty;
		}
		if (parameter == "FacebookAvailableTask")
		{
			return FacebookPlugin.AvailableTask;
		}
		// Unknown parameter names yield null.
		return null;
	}

	public override string getTaskLocalization(ref GoalInfo goal)
	{
		if (goal.identifier == "goal_play_10_times")
		{
			string machine = string.Empty;
			if (goal.parameters.ContainsKey("machine"))
			{
				machine = (string)goal.parameters["machine"];
			}
			// {0} receives the machine's localized name. The fallback splits the key at inner
			// capitals, so "GoldRush" becomes "Gold Rush".
			return string.Format(Localization.Localize(goal.identifier, string.Empty), Localization.Localize(machine, defaultMachineName(machine)));
		}
		if (goal.identifier == "goal_win_over_limit" || goal.identifier == "goal_make_bet_over")
		{
			// {0} receives the goal's currentGoalValue, so the text shows the amount to exceed.
			return string.Format(Localization.Localize(goal.identifier, string.Empty), goal.currentGoalValue);
		}
		if (goal.identifier == "goal_facebook_action" && goal.parameters != null && goal.parameters.ContainsKey("FacebookAvailableTask"))
		{
			string task = (string)goal.parameters["FacebookAvailableTask"];
			if (task == "task_invite")
			{
				return Localization.Localize("goal_facebook_invite", goal.defaultDescription);
			}
			if (task == "task_login")
			{
				return Localization.Localize("goal_facebook_connect", goal.defaultDescription);
			}
			// Any other task value, including an empty one, shows the loading text.
			return Localization.Localize("goal_facebook_loading", goal.defaultDescription);
		}
		return Localization.Localize(goal.identifier, goal.defaultDescription);
	}

	public override void dispatchAction(string goalId)
	{
		if (goalId == "goal_post_tweet")
		{
			string tweet = App.Config.twitterViralText + " " + App.Config.recommenderUrl;
			string pathToImage = SlotsGameplayGoalSet.TwitterPathToImage;
			IntentPlugin.showIntent(IntentPlugin.Network.TWITTER, tweet, pathToImage, null);
			// The tweet goal is reported complete as soon as the share intent is shown.
			DailyGoalsManager.sendEvent(GoalType.Action, 0, 0m, "goal_post_tweet", true, null);
		}
		else if (goalId == "goal_sms_invite")
		{
			ContactsPlugin.SelectContacts(true, 0, 0, "Chips", "Select Friends and Press Send", App.Config.smsViralText + " " + App.Config.recommenderUrl, App.Config.emailSubjectViralText, App.Config.emailBodyViralText + " " + App.Config.recommenderUrl);
		}
		else if (goalId == "goal_play_10_times")
		{
			if ((null != MonoSingleton<MachineStateManager>.Instance))
			{
				return;
			}
		}
		else if (goalId == "goal_purchase")
		{
			MonoSingleton<StoreController>.Instance.ShowBuyWindow(Consumable.credits);
			App.Tracker.track(Events.BUY_BUTTON);
		}
		else if (goalId == "goal_subscribe_by_email")
		{
			// The email goal only opens the pop-up; the pop-up reports completion itself after a
			// valid address is saved.
			ConnectionlessPopupManager.EnableWindow<EmailCollectionPopUp>(Priority.Normal, true);
		}
		else if (goalId == "goal_facebook_action")
		{
			FacebookPlugin.PerformTask();
		}
	}

	public override bool compareParameter(string parameterName, ref object goalValue, object eventValue)
	{
		if (parameterName == "machine_diff")
		{
			// goalValue holds a comma-separated list of machines already played toward this goal.
			string machine = (string)eventValue;
			string[] played = ((string)goalValue).Split(',');
			if (played != null)
			{
				for (int i = 0; i < played.Length; i++)
				{
					// A machine already in the list returns false and leaves goalValue unchanged,
					// so repeat plays add no progress.
					if (played[i] == machine)
					{
						return false;
					}
				}
				// A new machine is appended and returns true; for example "A,B" plus "C" becomes
				// "A,B,C". From the empty starting value, Split yields one empty entry, so the
				// first machine M is stored as ",M".
				string[] extended = new string[played.Length + 1];
				played.CopyTo(extended, 0);
				extended[played.Length] = machine;
				goalValue = string.Join(",", extended);
				return true;
			}
			goalValue = machine;
			return true;
		}
		// All other parameter names use the base comparison.
		return base.compareParameter(parameterName, ref goalValue, eventValue);
	}

	public override void showDailyGoalWindow()
	{
		// A window already up shows the goals' new state; else the window is queued.
		DailyGoalsWindow window = ConnectionlessPopupManager.GetWindow<DailyGoalsWindow>();
		if (window != null && window.gameObject.activeInHierarchy)
		{
			window.Refresh();
		}
		else
		{
			ConnectionlessPopupManager.EnableWindow<DailyGoalsWindow>(Priority.Normal, true);
		}
	}

	public override void collectReward(decimal reward)
	{
		// The decimal reward is passed straight to the player's credit total.
		PlayerScore.Instance.AddCredits(reward, 0f, false, true);
	}

	private string getRandomMachine()
	{
		List<LevelDefinition> available = new List<LevelDefinition>();
		foreach (LevelDefinition level in LevelManager.Instance.levels)
		{
			if (level.IsAvailableRightNow)
			{
				available.Add(level);
			}
		}
		// Random.Range with int arguments excludes the upper bound, so the index falls within the
		// available list.
		int index = UnityEngine.Random.Range(0, available.Count);
		string levelName = available[index].levelName;
		return levelName;
	}

	private static string defaultMachineName(string key)
	{
		// \B before a capital matches only inside a word, so a space goes before every capital
		// except a leading one.
		return Regex.Replace(key, "(\\B[A-Z])", " $1");
	}
}
