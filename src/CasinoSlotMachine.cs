using System;

/// <summary>
/// Counts wins in a row; from a streak of two, the reel numberOfReels - winningStreak spins all
/// wild (the second-last reel for a streak of two on five reels).
/// </summary>
public class CasinoSlotMachine : SlotMachine
{
	public int winningStreak = 0;

	protected override void SpinReels()
	{
		base.SpinReels();
		int wildReel = numberOfReels - winningStreak;
		if (winningStreak > 1 && wildReel >= 0)
		{
			for (int row = 0; row < numberOfRows; row++)
			{
				grid[wildReel, row] = SYMBOL_WILD;
			}
		}
	}

	protected override void OnPayout()
	{
		// Held at the reel count (the first reel wild), as ReelsManager turns reel
		// numberOfReels - winningStreak wild without a check of its own.
		winningStreak = finalCreditPayout > 0 ? Math.Min(winningStreak + 1, numberOfReels) : 0;
	}
}
