/*
 * After the base spin fills grid, every odd-index reel that shows a wild during a free spin gets
 * flagged. Its wild's row is stored, and the whole column is overwritten with wilds. Flags are
 * cleared for every reel on each spin, including reels that are skipped.
 */
using System.Collections.Generic;

/// <summary>
/// During free spins a wild on an odd-numbered reel (1, 3, ...) expands to fill its reel.
/// </summary>
public class WomanDeluxeSlotMachine : SlotMachine
{
	public bool[] reelsExpanding;
	public int[] rowToExpandFrom;

	public bool isAnyReelExpanding
	{
		get
		{
			foreach (bool expanding in reelsExpanding)
			{
				if (expanding)
				{
					return true;
				}
			}
			return false;
		}
	}

	protected override void Load(Dictionary<string, object> definition)
	{
		base.Load(definition);
		// Both arrays are sized here, so Load must run before SpinReels.
		reelsExpanding = new bool[numberOfReels];
		rowToExpandFrom = new int[numberOfReels];
	}

	protected override void SpinReels()
	{
		base.SpinReels();
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			reelsExpanding[reel] = false;
			if (spinType != SpinType.FREESPIN || reel % 2 == 0)
			{
				continue;
			}
			int wildRow = RowOfSymbol(reel, SYMBOL_WILD);
			if (wildRow < 0)
			{
				continue;
			}
			reelsExpanding[reel] = true;
			rowToExpandFrom[reel] = wildRow;
			// With 3 rows and a wild at row 2, rowToExpandFrom is 2 and rows 0 through 2 all
			// become SYMBOL_WILD.
			for (int row = 0; row < numberOfRows; row++)
			{
				grid[reel, row] = SYMBOL_WILD;
			}
		}
	}
}
