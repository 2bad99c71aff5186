using UnityEngine;

/// <summary>
/// The Hunt minigame: hidden spots are picked one by one until an empty one ends the hunt.
/// </summary>
public class HuntManager : MonoBehaviour
{
	/// <summary>
	/// 0 is an empty spot.
	/// </summary>
	private static readonly int[] SPOT_MULTIPLIERS = { 2, 3, 5, 10, 0, 0 };

	/// <summary>
	/// Plays one hunt; the credits won.
	/// </summary>
	public static decimal sampleGame()
	{
		SlotMachine machine = SlotsEngine.Instance.machine;
		decimal total = 0;
		int found;
		do
		{
			found = SPOT_MULTIPLIERS[RandomSet.singleInRange(0, SPOT_MULTIPLIERS.Length - 1)];
			total += found;
		}
		while (found > 0);
		return total * machine.PlayPriceForBetLevel(machine.spinBetLevel);
	}
}
