using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Match minigame: tiles are turned until three show the same prize, which is won.
/// </summary>
public class MatchManager : MonoBehaviour
{
	private const int MATCH_COUNT = 3;
	private static readonly int[] TILE_MULTIPLIERS = { 5, 10, 20, 50 };

	/// <summary>
	/// Plays one game on a board holding each prize three times; the credits won.
	/// </summary>
	public static decimal sampleGame()
	{
		SlotMachine machine = SlotsEngine.Instance.machine;
		List<int> board = new List<int>();
		foreach (int multiplier in TILE_MULTIPLIERS)
		{
			for (int i = 0; i < MATCH_COUNT; i++)
			{
				board.Add(multiplier);
			}
		}

		Dictionary<int, int> turned = new Dictionary<int, int>();
		while (true)
		{
			int tile = RandomSet.singleInRange(0, board.Count - 1);
			int multiplier = board[tile];
			board.RemoveAt(tile);
			turned[multiplier] = turned.ContainsKey(multiplier) ? turned[multiplier] + 1 : 1;
			if (turned[multiplier] == MATCH_COUNT)
			{
				return multiplier * machine.PlayPriceForBetLevel(machine.spinBetLevel);
			}
		}
	}
}
