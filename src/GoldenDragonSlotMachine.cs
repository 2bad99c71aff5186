/// <summary>
/// A special symbol on both the first and the last reel wins the feature prize, a multiple of
/// the spin's price, paid with the spin as the minigame value.
/// </summary>
public class GoldenDragonSlotMachine : SlotMachine
{
	private static readonly int[] PRIZE_MULTIPLIERS = { 5, 10, 15, 20, 25, 50 };

	public int featurePrizeRowFirstReel = -1;
	public int featurePrizeRowLastReel = -1;

	protected override void OnReelsStopped()
	{
		featurePrizeRowFirstReel = RowOfSymbol(0, SYMBOL_SPECIAL);
		featurePrizeRowLastReel = RowOfSymbol(numberOfReels - 1, SYMBOL_SPECIAL);
		if (featurePrizeRowFirstReel >= 0 && featurePrizeRowLastReel >= 0)
		{
			minigameCreditValue = SpinPrice() * PRIZE_MULTIPLIERS[UnityEngine.Random.Range(0, PRIZE_MULTIPLIERS.Length)];
		}
	}
}
