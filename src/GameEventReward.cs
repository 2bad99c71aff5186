/// <summary>
/// One reward tier of a GameEvent: completed once the event's currency reaches the target.
/// </summary>
public class GameEventReward
{
	public enum Completion
	{
		InProgress = 0,
		Completed
	}

	public string name;
	/// <summary>
	/// The event currency this reward counts.
	/// </summary>
	public string currency;
	public decimal target;
	/// <summary>
	/// For big-win events, the smallest win that counts for this tier.
	/// </summary>
	public decimal extraParam;
	public Completion completion = Completion.InProgress;
}
