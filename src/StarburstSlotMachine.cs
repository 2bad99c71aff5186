using System.Collections.Generic;

/// <summary>
/// A wild on an inner reel expands to fill the reel and locks it, and wins a respin. Locks are
/// kept through the respins and released on the next spin that is not a respin.
/// </summary>
public class StarburstSlotMachine : SlotMachine
{
	public bool[] reelsExpandingAndLocking;
	public int[] rowToExpandFrom;

	protected override void Load(Dictionary<string, object> definition)
	{
		base.Load(definition);
		reelsExpandingAndLocking = new bool[numberOfReels];
		rowToExpandFrom = new int[numberOfReels];
	}

	protected override void SpinReels()
	{
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			reelsExpandingAndLocking[reel] = false;
			if (spinType != SpinType.RESPIN)
			{
				reelsLocked[reel] = false;
				for (int row = 0; row < numberOfRows; row++)
				{
					symbolsLocked[reel, row] = false;
				}
			}
		}
		base.SpinReels();
	}

	protected override void OnReelsStopped()
	{
		bool expanded = false;
		for (int reel = 1; reel < numberOfReels - 1; reel++)
		{
			int wildRow = RowOfSymbol(reel, SYMBOL_WILD);
			if (reelsLocked[reel] || wildRow < 0)
			{
				continue;
			}
			reelsExpandingAndLocking[reel] = true;
			rowToExpandFrom[reel] = wildRow;
			reelsLocked[reel] = true;
			for (int row = 0; row < numberOfRows; row++)
			{
				grid[reel, row] = SYMBOL_WILD;
				symbolsLocked[reel, row] = true;
			}
			expanded = true;
		}
		if (expanded)
		{
			InsertToken(SpinType.RESPIN, spinBetLevel);
		}
	}
}
