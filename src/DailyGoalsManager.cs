using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Runs the daily goals a game set up with InitDailyGoals: each day one goal of each difficulty is
/// picked from the game's GoalSet, sendEvent advances the picked goals that match the event, and a
/// completed goal's reward is collected once. The day's goals and their state are kept in
/// PlayerPrefs; default reward tables come from the TextAsset "DailyGoals".
/// </summary>
public class DailyGoalsManager : MonoSingletonSelfGenerating<DailyGoalsManager>
{
	private const string RESOURCE = "DailyGoals";
	private const string SAVE_KEY = "daily_goals";
	private const string DAY_FORMAT = "yyyy-MM-dd";

	/// <summary>The manager InitDailyGoals set up; events are dropped in games without daily goals.</summary>
	private static DailyGoalsManager active;

	private GoalSet goalSet;
	private DailyGoalHelper helper;
	private Dictionary<string, object> defaultRewards;
	private List<GoalInfo> dailyGoals = new List<GoalInfo>();
	private DateTime day;

	public List<GoalInfo> DailyGoals
	{
		get
		{
			return dailyGoals;
		}
	}

	public DailyGoalHelper Helper
	{
		get
		{
			return helper;
		}
	}

	private void Awake()
	{
		// The goals run for the whole session, across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	public void InitDailyGoals(GoalSet set, DailyGoalHelper goalHelper)
	{
		goalSet = set;
		helper = goalHelper;
		TextAsset asset = Resources.Load(RESOURCE) as TextAsset;
		defaultRewards = (Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(asset.text))["defaultRewards"];
		active = this;

		LoadGoalSet();
		if (!Load())
		{
			PickGoals();
		}
	}

	private void Update()
	{
		// New goals once the day has changed.
		if (active == this && DateTime.Now.Date != day)
		{
			PickGoals();
		}
	}

	/// <summary>
	/// Advances the day's goals of this type and eventId that are not completed yet (only the goal
	/// goalId, when given). A parameter the event carries must match the goal's value of it through
	/// the helper's compareParameter. A goal that reaches its value is completed and the goals
	/// window is shown.
	/// </summary>
	public static void sendEvent(GoalType type, int eventId, decimal value = 1, string goalId = null, bool save = true, Dictionary<string, object> parameters = null)
	{
		if (active == null || !active.helper.isDailyGoalsAvailable())
		{
			return;
		}

		bool changed = false;
		bool completed = false;
		foreach (GoalInfo goal in active.dailyGoals)
		{
			if (goal.completed || goal.type != type || goal.eventId != eventId)
			{
				continue;
			}
			if (goalId != null && goal.identifier != goalId)
			{
				continue;
			}
			if (!active.MatchParameters(goal, parameters))
			{
				continue;
			}

			if (type == GoalType.Action)
			{
				goal.progress = goal.GoalValue;
			}
			else if (type == GoalType.Get)
			{
				goal.progress = Math.Max(goal.progress, value);
			}
			else
			{
				goal.progress += value;
			}

			if (goal.progress >= goal.GoalValue)
			{
				goal.completed = true;
				completed = true;
			}
			changed = true;
		}

		if (changed && save)
		{
			active.Save();
		}
		if (completed)
		{
			active.helper.showDailyGoalWindow();
		}
	}

	/// <summary>Pays a completed goal's reward through the helper, once.</summary>
	public void CollectReward(GoalInfo goal)
	{
		goal.collected = true;
		Save();
		helper.collectReward(goal.reward);
	}

	/// <summary>Drops the day's goals and picks new ones now.</summary>
	public void QAHACKResetDailyGoals()
	{
		PickGoals();
	}

	private bool MatchParameters(GoalInfo goal, Dictionary<string, object> eventParameters)
	{
		if (eventParameters == null || goal.parameterNames == null)
		{
			return true;
		}
		foreach (string name in goal.parameterNames)
		{
			if (!eventParameters.ContainsKey(name))
			{
				continue;
			}
			object goalValue = goal.parameters[name];
			if (!helper.compareParameter(name, ref goalValue, eventParameters[name]))
			{
				return false;
			}
			goal.parameters[name] = goalValue;
		}
		return true;
	}

	/// <summary>A fresh pool of goals, all at their starting state.</summary>
	private void LoadGoalSet()
	{
		goalSet.goals.Clear();
		goalSet.LoadDefinition();
	}

	private void PickGoals()
	{
		LoadGoalSet();
		day = DateTime.Now.Date;
		dailyGoals.Clear();

		List<int> difficulties = new List<int>();
		foreach (GoalInfo goal in goalSet.goals)
		{
			if (!difficulties.Contains(goal.difficulty))
			{
				difficulties.Add(goal.difficulty);
			}
		}
		difficulties.Sort();

		foreach (int difficulty in difficulties)
		{
			List<GoalInfo> candidates = new List<GoalInfo>();
			int totalWeight = 0;
			foreach (GoalInfo goal in goalSet.goals)
			{
				if (goal.difficulty == difficulty && App.Player.level >= goal.minLevel && helper.availableConditions(goal.identifier, goal.conditions))
				{
					candidates.Add(goal);
					totalWeight += goal.weight;
				}
			}
			if (candidates.Count == 0)
			{
				continue;
			}

			// Weighted pick: a goal of weight 25 among a total of 100 is picked one time in four.
			int roll = UnityEngine.Random.Range(0, totalWeight);
			GoalInfo picked = candidates[candidates.Count - 1];
			foreach (GoalInfo goal in candidates)
			{
				if (roll < goal.weight)
				{
					picked = goal;
					break;
				}
				roll -= goal.weight;
			}

			if (picked.parameterNames != null)
			{
				foreach (string name in picked.parameterNames)
				{
					picked.parameters[name] = helper.getParameter(name);
				}
			}
			picked.reward = PickReward(picked);
			dailyGoals.Add(picked);
		}

		Save();
	}

	private decimal PickReward(GoalInfo goal)
	{
		if (goal.rewards != null)
		{
			return goal.rewards[UnityEngine.Random.Range(0, goal.rewards.Length)];
		}
		List<object> table = (List<object>)defaultRewards[goal.difficulty.ToString()];
		return Convert.ToDecimal(table[UnityEngine.Random.Range(0, table.Count)]);
	}

	private void Save()
	{
		List<object> goals = new List<object>();
		foreach (GoalInfo goal in dailyGoals)
		{
			Dictionary<string, object> saved = new Dictionary<string, object>();
			saved["identifier"] = goal.identifier;
			saved["progress"] = goal.progress.ToString(CultureInfo.InvariantCulture);
			saved["reward"] = goal.reward.ToString(CultureInfo.InvariantCulture);
			saved["completed"] = goal.completed;
			saved["collected"] = goal.collected;
			saved["parameters"] = goal.parameters;
			goals.Add(saved);
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["day"] = day.ToString(DAY_FORMAT, CultureInfo.InvariantCulture);
		data["goals"] = goals;
		PlayerPrefs.SetString(SAVE_KEY, Json.Serialize(data));
		PlayerPrefs.Save();
	}

	/// <summary>Takes back today's saved goals; false when none are saved for today.</summary>
	private bool Load()
	{
		string text = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
		if (text == string.Empty)
		{
			return false;
		}
		Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(text);
		day = DateTime.ParseExact((string)data["day"], DAY_FORMAT, CultureInfo.InvariantCulture);
		if (day != DateTime.Now.Date)
		{
			return false;
		}

		dailyGoals.Clear();
		foreach (object entry in (List<object>)data["goals"])
		{
			Dictionary<string, object> saved = (Dictionary<string, object>)entry;
			GoalInfo goal = goalSet.goals.Find(g => g.identifier == (string)saved["identifier"]);
			// A goal the game no longer offers (its pool changed since the save) is left out.
			if (goal == null)
			{
				continue;
			}
			goal.progress = decimal.Parse((string)saved["progress"], CultureInfo.InvariantCulture);
			goal.reward = decimal.Parse((string)saved["reward"], CultureInfo.InvariantCulture);
			goal.completed = (bool)saved["completed"];
			goal.collected = (bool)saved["collected"];
			goal.parameters = (Dictionary<string, object>)saved["parameters"];
			dailyGoals.Add(goal);
		}
		return true;
	}
}
