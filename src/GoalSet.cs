using System.Collections.Generic;

/// <summary>
/// The pool of daily goals a game offers; LoadDefinition adds them with AddGoal.
/// </summary>
public abstract class GoalSet
{
	public List<GoalInfo> goals = new List<GoalInfo>();

	public abstract void LoadDefinition();

	public void AddGoal(GoalInfo goal)
	{
		goals.Add(goal);
	}
}
