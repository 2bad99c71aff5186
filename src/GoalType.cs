/// <summary>
/// The kind of event a daily goal counts. Play and Collect add up the event amounts, Get is reached
/// by one event of at least the goal value, Action is done by its one event, Purchase adds up.
/// </summary>
public enum GoalType
{
	Collect,
	Action,
	Play,
	Get,
	Purchase
}
