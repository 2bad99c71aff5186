using UnityEngine;

/// <summary>
/// The Wheel minigame: one spin of a prize wheel.
/// </summary>
public class WheelManager : MonoBehaviour
{
	private static readonly int[] WEDGE_MULTIPLIERS = { 5, 10, 10, 15, 20, 25, 50, 100 };

	/// <summary>
	/// Spins the wheel once; the credits won.
	/// </summary>
	public static decimal sampleGame()
	{
		SlotMachine machine = SlotsEngine.Instance.machine;
		return WEDGE_MULTIPLIERS[RandomSet.singleInRange(0, WEDGE_MULTIPLIERS.Length - 1)] * machine.PlayPriceForBetLevel(machine.spinBetLevel);
	}
}
