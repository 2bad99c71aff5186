using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the wins of a spin over the reels: each winning line (its symbols boxed in the line's
/// colour, the line drawn, its credits in the label) and each other win added by the reels
/// (feature symbols, jackpot, prizes). All are shown together first, then one after the other in
/// turn until the next spin hides them.
/// </summary>
public class ReelWinCycler : MonoSingleton<ReelWinCycler>
{
	public float cycleTime = 1.5f;
	[Tooltip("(Optional) Shows the credits or text of the win being shown")]
	public UILabel winLabel;

	// A win: its symbols, box colour, whether the symbols are drawn on top, its text and its line
	// index (-1 when it is no line win).
	private List<(List<SymbolCoordinates> coordinates, Color color, bool showTopSymbol, string text, int line)> wins = new List<(List<SymbolCoordinates>, Color, bool, string, int)>();

	/// <summary>
	/// Shows the win at once and keeps it in the cycle.
	/// </summary>
	public void AddWinProperty(List<SymbolCoordinates> coordinates, Color color, bool showTopSymbol, string text)
	{
		wins.Add((coordinates, color, showTopSymbol, text, -1));
		Show(wins.Count - 1);
	}

	/// <summary>
	/// Adds the machine's winning lines and starts the cycle.
	/// </summary>
	public void ShowWinnings()
	{
		SlotMachine machine = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine;
		for (int line = 0; line < machine.numberOfLines; line++)
		{
			if (machine.lineCreditValues[line] <= 0)
			{
				continue;
			}
			List<SymbolCoordinates> coordinates = new List<SymbolCoordinates>();
			int[] rows = machine.lineStrings[line];
			for (int reel = 0; reel < machine.numberOfReels; reel++)
			{
				if (machine.slotWinningSymbols[reel, rows[reel]])
				{
					coordinates.Add(new SymbolCoordinates(reel, rows[reel]));
				}
			}
			string text = machine.lineCreditValues[line].ToString(Game.numberFormat);
			wins.Add((coordinates, MonoSingleton<LinesManager>.Instance.GetLineColor(line + 1), true, text, line));
		}

		StopAllCoroutines();
		if (wins.Count > 0)
		{
			StartCoroutine(Cycle());
		}
	}

	IEnumerator Cycle()
	{
		for (int i = 0; i < wins.Count; i++)
		{
			Show(i);
		}
		if (winLabel)
		{
			winLabel.text = string.Empty;
		}
		if (wins.Count < 2)
		{
			yield break;
		}
		while (true)
		{
			for (int i = 0; i < wins.Count; i++)
			{
				yield return new WaitForSeconds(cycleTime);
				HideAllWins();
				Show(i);
			}
		}
	}

	private void Show(int index)
	{
		var win = wins[index];
		foreach (SymbolCoordinates c in win.coordinates)
		{
			MonoSingleton<WinBoxes>.Instance.AddWinBox(c.reel, c.row, 0, win.color, win.showTopSymbol);
		}
		if (win.line >= 0)
		{
			MonoSingleton<LinesManager>.Instance.ShowLine(win.line, true);
		}
		if (winLabel)
		{
			winLabel.text = win.text;
		}
	}

	private void HideAllWins()
	{
		foreach (var win in wins)
		{
			foreach (SymbolCoordinates c in win.coordinates)
			{
				MonoSingleton<WinBoxes>.Instance.GetWinBoxHighlighter(c.reel, c.row).HideBox();
			}
		}
		MonoSingleton<LinesManager>.Instance.HideAllLines();
		if (winLabel)
		{
			winLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Stops the cycle and hides and forgets every win.
	/// </summary>
	public void HideWinnings()
	{
		StopAllCoroutines();
		HideAllWins();
		wins.Clear();
	}
}
