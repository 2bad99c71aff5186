/*
 * Looks up a tile color by symbol name from an Inspector list; the first matching entry wins, and
 * unknown names get white.
 */
using UnityEngine;
using System;

public class SymbolColorSet : MonoBehaviour
{
	[Serializable]
	public class SymbolColorSetDef
	{
		public string symbolName = string.Empty;
		public Color tileColor = Color.white;
	}
	
	public SymbolColorSetDef[] colors;

	public Color GetColor(string symbol)
	{
		foreach (SymbolColorSetDef def in colors) {
			if (def.symbolName == symbol) {
				return def.tileColor;
			}
		}
		return Color.white;
	}
}
