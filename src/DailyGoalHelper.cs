/// <summary>
/// What a game tells DailyGoalsManager about its daily goals: whether they are offered, which goals
/// can be picked, parameter values, texts, the goals' actions, the goals window and the reward.
/// </summary>
public abstract class DailyGoalHelper
{
	public abstract bool isDailyGoalsAvailable();

	public abstract bool availableConditions(string goalId, string[] conditions);

	/// <summary>The starting value of a goal parameter, taken when the goal is picked.</summary>
	public abstract object getParameter(string parameter);

	public abstract string getTaskLocalization(ref GoalInfo goal);

	public abstract void dispatchAction(string goalId);

	/// <summary>
	/// Whether an event's parameter value counts for the goal; goalValue may be updated. By default
	/// the two values must be equal.
	/// </summary>
	public virtual bool compareParameter(string parameterName, ref object goalValue, object eventValue)
	{
		return Equals(goalValue, eventValue);
	}

	public abstract void showDailyGoalWindow();

	public abstract void collectReward(decimal reward);
}
