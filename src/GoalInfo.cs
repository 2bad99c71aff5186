using System.Collections.Generic;

/// <summary>
/// One daily goal: the events that advance it (type and eventId, and the named parameters an event
/// must match), the value to reach, the reward table and how it shows; and its state for the day
/// (progress, reward, completed, collected and the parameter values picked for it).
/// </summary>
public class GoalInfo
{
	public string identifier;
	public GoalType type;
	/// <summary>One goal of each difficulty is picked a day.</summary>
	public int difficulty;
	/// <summary>Chance of being picked against the other goals of its difficulty.</summary>
	public int weight;
	/// <summary>The number sendEvent names for the events this goal counts.</summary>
	public int eventId;
	public decimal progress;
	/// <summary>Possible rewards, one picked with the goal; null takes its difficulty's default table.</summary>
	public int[] rewards;
	/// <summary>The value to reach, as text (it also goes into the goal's description).</summary>
	public string currentGoalValue;
	/// <summary>Lowest player level the goal is offered at.</summary>
	public int minLevel;
	public bool completed;
	public GoalUIType uiType;
	public string[] parameterNames;
	public string[] conditions;
	public string defaultDescription;
	public bool collected;

	/// <summary>The values of parameterNames, taken from the helper when the goal is picked.</summary>
	public Dictionary<string, object> parameters = new Dictionary<string, object>();
	public decimal reward;

	public GoalInfo(string identifier, GoalType type, int difficulty, int weight, int eventId, int progress, int[] rewards, string currentGoalValue, int minLevel, bool completed, GoalUIType uiType, string[] parameterNames, string[] conditions, string defaultDescription, bool collected)
	{
		this.identifier = identifier;
		this.type = type;
		this.difficulty = difficulty;
		this.weight = weight;
		this.eventId = eventId;
		this.progress = progress;
		this.rewards = rewards;
		this.currentGoalValue = currentGoalValue;
		this.minLevel = minLevel;
		this.completed = completed;
		this.uiType = uiType;
		this.parameterNames = parameterNames;
		this.conditions = conditions;
		this.defaultDescription = defaultDescription;
		this.collected = collected;
	}

	public decimal GoalValue
	{
		get
		{
			return decimal.Parse(currentGoalValue);
		}
	}
}
