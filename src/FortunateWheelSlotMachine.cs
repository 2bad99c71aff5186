/// <summary>
/// The last reel is a wheel: a special symbol on it wins a multiple of the spin's price, paid
/// with the spin.
/// </summary>
public class FortunateWheelSlotMachine : SlotMachine
{
	private static readonly int[] WHEEL_MULTIPLIERS = { 1, 2, 3, 5, 10, 25 };

	public int wheelRow = -1;

	protected override void OnReelsStopped()
	{
		wheelRow = RowOfSymbol(numberOfReels - 1, SYMBOL_SPECIAL);
		if (wheelRow >= 0)
		{
			minigameHitCreditValue = SpinPrice() * WHEEL_MULTIPLIERS[UnityEngine.Random.Range(0, WHEEL_MULTIPLIERS.Length)];
		}
	}
}
