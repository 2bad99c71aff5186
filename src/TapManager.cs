using UnityEngine;

/// <summary>
/// The Tap minigame: every tap before the time runs out wins one bet.
/// </summary>
public class TapManager : MonoBehaviour
{
	private const int MIN_TAPS = 10;
	private const int MAX_TAPS = 20;

	/// <summary>
	/// Plays one game; the credits won.
	/// </summary>
	public static decimal sampleGame()
	{
		SlotMachine machine = SlotsEngine.Instance.machine;
		return RandomSet.singleInRange(MIN_TAPS, MAX_TAPS) * machine.PlayPriceForBetLevel(machine.spinBetLevel);
	}
}
