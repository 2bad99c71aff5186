using System.Collections.Generic;

/// <summary>
/// A timed event played on a machine with its own currencies: spins are paid from the event's
/// play credits, and its rewards complete as its currencies grow.
/// </summary>
public class GameEvent
{
	public enum Type
	{
		WinningsTarget = 0,
		BigWins
	}

	public Type type;
	public decimal bet = 1;
	public Dictionary<string, decimal> softCurrencies = new Dictionary<string, decimal>();
	public List<GameEventReward> rewards = new List<GameEventReward>();

	public decimal getBet()
	{
		return bet;
	}

	/// <summary>
	/// Adds a round's changes to the currencies and completes the rewards they reach.
	/// </summary>
	public void playRound(Dictionary<string, decimal> deltas)
	{
		foreach (KeyValuePair<string, decimal> delta in deltas)
		{
			decimal amount;
			softCurrencies.TryGetValue(delta.Key, out amount);
			softCurrencies[delta.Key] = amount + delta.Value;
		}

		foreach (GameEventReward reward in rewards)
		{
			decimal amount;
			if (reward.completion == GameEventReward.Completion.InProgress
				&& softCurrencies.TryGetValue(reward.currency, out amount) && amount >= reward.target)
			{
				reward.completion = GameEventReward.Completion.Completed;
			}
		}
	}
}
