using System.Collections.Generic;

/// <summary>
/// Tumbling reels: a spin drops a fresh set of symbols; winning symbols then burst, the symbols
/// above fall into their place and new ones fall in from the strip, as a respin, for as long as
/// there are wins.
/// </summary>
public class TumblerSlotMachine : SlotMachine
{
	/// <summary>
	/// How many rows each shown symbol fell in this spin; 0 when it stayed in place.
	/// </summary>
	public int[,] symbolDropAmount;
	/// <summary>
	/// The symbols that burst at the start of this respin.
	/// </summary>
	public bool[,] burstingSymbols;

	private bool[,] burstOnRespin;
	private bool jackpotOnReels;

	protected override void Load(Dictionary<string, object> definition)
	{
		base.Load(definition);
		symbolDropAmount = new int[numberOfReels, numberOfRows];
		burstingSymbols = new bool[numberOfReels, numberOfRows];
		burstOnRespin = new bool[numberOfReels, numberOfRows];
	}

	protected override void SpinReels()
	{
		if (spinType != SpinType.RESPIN)
		{
			base.SpinReels();
			for (int reel = 0; reel < numberOfReels; reel++)
			{
				for (int row = 0; row < numberOfRows; row++)
				{
					symbolDropAmount[reel, row] = numberOfRows;
					burstingSymbols[reel, row] = false;
				}
			}
			return;
		}

		for (int reel = 0; reel < numberOfReels; reel++)
		{
			// The symbols left after the burst keep their order and settle at the bottom.
			List<string> keptSymbols = new List<string>();
			List<int> keptRows = new List<int>();
			for (int row = 0; row < numberOfRows; row++)
			{
				burstingSymbols[reel, row] = burstOnRespin[reel, row];
				if (!burstOnRespin[reel, row])
				{
					keptSymbols.Add(grid[reel, row]);
					keptRows.Add(row);
				}
			}

			// The new symbols are the ones on the strip right above the old top row.
			int fallen = numberOfRows - keptSymbols.Count;
			stops[reel] -= fallen;
			for (int row = 0; row < fallen; row++)
			{
				grid[reel, row] = StripSymbol(reel, stops[reel] + row);
				symbolDropAmount[reel, row] = fallen;
			}
			for (int i = 0; i < keptSymbols.Count; i++)
			{
				int row = fallen + i;
				grid[reel, row] = keptSymbols[i];
				symbolDropAmount[reel, row] = row - keptRows[i];
			}
		}
	}

	/// <summary>
	/// Jackpot symbols never burst, so a hit stays on the reels through the respins that follow;
	/// only the drop that brought it hits the jackpot.
	/// </summary>
	protected override void OnPayout()
	{
		bool hitBefore = jackpotOnReels && spinType == SpinType.RESPIN;
		jackpotOnReels = jackpotHit;
		jackpotHit &= !hitBefore;
	}

	protected override void OnReelsStopped()
	{
		bool anyWin = false;
		for (int reel = 0; reel < numberOfReels; reel++)
		{
			for (int row = 0; row < numberOfRows; row++)
			{
				burstOnRespin[reel, row] = slotWinningSymbols[reel, row];
				anyWin |= slotWinningSymbols[reel, row];
			}
		}
		if (anyWin)
		{
			InsertToken(SpinType.RESPIN, spinBetLevel);
		}
	}
}
