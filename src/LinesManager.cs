using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The paylines drawn over the reels: one object per line of the machine under linesRoot, through
/// the symbol of each reel that the line passes, coloured by line number.
/// </summary>
public class LinesManager : MonoSingleton<LinesManager>
{
	public Transform linesRoot;
	[Tooltip("(Optional) The object drawn for each line; an empty object when not set")]
	public GameObject linePrefab;
	public Color[] lineColors = new Color[] { new Color(1f, 0f, 0f), new Color(1f, 1f, 0f), new Color(0f, 1f, 0f), new Color(0f, 1f, 1f), new Color(0f, 0f, 1f), new Color(1f, 0f, 1f), new Color(1f, 1f, 1f) };

	private List<GameObject> lines = new List<GameObject>();

	/// <summary>
	/// Makes the line objects for the machine's lines, placed through their symbols, all hidden.
	/// </summary>
	public void Init()
	{
		foreach (GameObject line in lines)
		{
			NGUITools.Destroy(line);
		}
		lines.Clear();

		SlotMachine machine = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine;
		ReelsManager reelsManager = MonoSingleton<ReelsManager>.Instance;
		for (int i = 0; i < machine.numberOfLines; i++)
		{
			GameObject line = linePrefab != null ? NGUITools.AddChild(linesRoot.gameObject, linePrefab) : NGUITools.AddChild(linesRoot.gameObject);
			line.name = "line " + (i + 1);
			int[] rows = machine.lineStrings[i];
			// One point per reel, plus one past each end so the line reaches beyond the outer symbols.
			for (int reel = -1; reel <= machine.numberOfReels; reel++)
			{
				int row = rows[Mathf.Clamp(reel, 0, machine.numberOfReels - 1)];
				GameObject point = NGUITools.AddChild(line);
				point.name = "point " + (reel + 1);
				point.transform.position = reelsManager.GetSymbolPosition(reel, row);
			}
			UIWidget widget = line.GetComponent<UIWidget>();
			if (widget)
			{
				widget.color = GetLineColor(i + 1);
			}
			NGUITools.SetActive(line, false);
			lines.Add(line);
		}
	}

	/// <summary>
	/// lineNumber counts from 1; the colours repeat when there are more lines than colours.
	/// </summary>
	public Color GetLineColor(int lineNumber)
	{
		return lineColors[(lineNumber - 1) % lineColors.Length];
	}

	/// <summary>
	/// lineIndex counts from 0.
	/// </summary>
	public void ShowLine(int lineIndex, bool state)
	{
		NGUITools.SetActive(lines[lineIndex], state);
	}

	public void HideAllLines()
	{
		foreach (GameObject line in lines)
		{
			NGUITools.SetActive(line, false);
		}
	}
}
