using UnityEngine;

/// <summary>
/// The Catch minigame: prizes fall and the ones caught are won.
/// </summary>
public class CatchManager : MonoBehaviour
{
	private const int DROPS = 10;
	private const int CATCH_PERCENT = 70;
	private static readonly int[] DROP_MULTIPLIERS = { 1, 1, 2, 2, 3, 5 };

	/// <summary>
	/// Plays one game with a player who catches most drops; the credits won.
	/// </summary>
	public static decimal sampleGame()
	{
		SlotMachine machine = SlotsEngine.Instance.machine;
		decimal total = 0;
		for (int drop = 0; drop < DROPS; drop++)
		{
			if (RandomSet.singleInRange(0, 99) < CATCH_PERCENT)
			{
				total += DROP_MULTIPLIERS[RandomSet.singleInRange(0, DROP_MULTIPLIERS.Length - 1)];
			}
		}
		return total * machine.PlayPriceForBetLevel(machine.spinBetLevel);
	}
}
