using UnityEngine;

/// <summary>
/// The Luck minigame: each press may double the prize; the first miss ends the game with the prize
/// reached.
/// </summary>
public class PressLuckManager : MonoBehaviour
{
	private const int START_MULTIPLIER = 5;
	private const int PRESSES = 3;
	private const int DOUBLE_PERCENT = 60;

	/// <summary>
	/// Plays one game, pressing as often as allowed; the credits won.
	/// </summary>
	public static decimal sampleGame()
	{
		SlotMachine machine = SlotsEngine.Instance.machine;
		decimal multiplier = START_MULTIPLIER;
		for (int press = 0; press < PRESSES && RandomSet.singleInRange(0, 99) < DOUBLE_PERCENT; press++)
		{
			multiplier *= 2;
		}
		return multiplier * machine.PlayPriceForBetLevel(machine.spinBetLevel);
	}
}
