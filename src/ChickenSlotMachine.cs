/// <summary>
/// Special symbols on three or more reels trigger the bonus prize choice.
/// </summary>
public class ChickenSlotMachine : SlotMachine
{
	public bool bonusPrizeTriggered = false;

	protected override void OnReelsStopped()
	{
		int reelsWithSpecial = 0;
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			if (RowOfSymbol(reel, SYMBOL_SPECIAL) >= 0)
			{
				reelsWithSpecial++;
			}
		}
		bonusPrizeTriggered = reelsWithSpecial >= FEATURE_TRIGGER_COUNT;
	}
}
