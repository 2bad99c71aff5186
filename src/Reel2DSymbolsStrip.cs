using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of ReelSymbols for one reel: one slot per machine row plus one above and one below,
/// so slot i shows machine row i - 1. A reel keeps two strips as a double buffer. Extra pooled
/// symbols can be shown past either edge while the strip scrolls.
/// </summary>
public class Reel2DSymbolsStrip : MonoBehaviour
{
	[Tooltip("The parent of the symbols; the reel's size is measured from its scale")]
	public Transform symbolsRoot;

	private ReelSymbol[] symbols = new ReelSymbol[0];
	private List<ReelSymbol> pooledSymbols = new List<ReelSymbol>();

	private int NumberOfRows
	{
		get { return MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfRows; }
	}

	private float SymbolSpacingY
	{
		get
		{
			ReelDisplayConfig config = MonoSingleton<ReelsManager>.Instance.reelDisplayConfig;
			return config.symbolSpacing * config.symbolAspectRatio;
		}
	}

	/// <summary>
	/// The local height of a machine row: row 0 at the top, rows centred on the strip.
	/// </summary>
	private float RowY(int row)
	{
		return ((NumberOfRows - 1) / 2f - row) * SymbolSpacingY;
	}

	public void Init(Reel reel)
	{
		symbols = new ReelSymbol[NumberOfRows + 2];
		for (int i = 0; i < symbols.Length; i++)
		{
			symbols[i] = CreateSymbol("symbol " + (i - 1));
			symbols[i].SetRestPosition(new Vector3(0, RowY(i - 1), 0));
		}
	}

	private ReelSymbol CreateSymbol(string symbolName)
	{
		GameObject go = NGUITools.AddChild(symbolsRoot.gameObject, MonoSingleton<ReelsManager>.Instance.reelSymbolPrefab.gameObject);
		go.name = symbolName;
		return go.GetComponent<ReelSymbol>();
	}

	/// <summary>
	/// position is the machine row, from -1 to numberOfRows.
	/// </summary>
	public void SetSymbol(string symbol, int position)
	{
		symbols[position + 1].SetSymbol(symbol);
	}

	/// <summary>
	/// index is the slot, machine row + 1.
	/// </summary>
	public ReelSymbol GetSymbolByIndex(int index)
	{
		return symbols[index];
	}

	public ReelSymbol[] getSymbols()
	{
		return symbols;
	}

	/// <summary>
	/// Changes the symbol shown on a visible row; animated, it pops in from a larger size.
	/// </summary>
	public void SwapSymbol(int row, string symbol, bool animated)
	{
		ReelSymbol reelSymbol = symbols[row + 1];
		reelSymbol.SetSymbol(symbol);
		if (animated)
		{
			Vector3 scale = reelSymbol.transform.localScale;
			TweenScale tween = TweenScale.Begin(reelSymbol.gameObject, 0.3f, scale);
			tween.from = scale * 1.2f;
		}
	}

	/// <summary>
	/// Shows or hides the slots above and below the visible rows.
	/// </summary>
	public void SetPeripherierySymbolsVisible(bool state)
	{
		NGUITools.SetActive(symbols[0].gameObject, state);
		NGUITools.SetActive(symbols[symbols.Length - 1].gameObject, state);
	}

	/// <summary>
	/// Makes count extra symbols, hidden, to show past the edges while scrolling.
	/// </summary>
	public void PoolSymbols(int count)
	{
		for (int i = 0; i < count; i++)
		{
			ReelSymbol pooled = CreateSymbol("pooled symbol " + pooledSymbols.Count);
			NGUITools.SetActive(pooled.gameObject, false);
			pooledSymbols.Add(pooled);
		}
	}

	/// <summary>
	/// Shifts the symbols by offset slots (positive is up) and shows scrollCount pooled symbols past
	/// the edge they scroll in from: below for a positive count, above for a negative one.
	/// </summary>
	public void SetScrollingSymbols(int scrollCount, int offset)
	{
		symbolsRoot.localPosition = new Vector3(symbolsRoot.localPosition.x, offset * SymbolSpacingY, symbolsRoot.localPosition.z);
		int shown = Math.Abs(scrollCount);
		for (int i = 0; i < pooledSymbols.Count; i++)
		{
			bool active = i < shown;
			if (active)
			{
				int row = scrollCount > 0 ? NumberOfRows + 1 + i : -2 - i;
				pooledSymbols[i].SetRestPosition(new Vector3(0, RowY(row), 0));
			}
			NGUITools.SetActive(pooledSymbols[i].gameObject, active);
		}
	}
}
