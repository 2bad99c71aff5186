using UnityEngine;

/// <summary>
/// A small picture of one payline on the help page: a cell per reel and row, the cells the line
/// passes through in the line's colour.
/// </summary>
public class LineHelpBlock : MonoBehaviour
{
	public UISprite cellPrefab;
	public float cellSize = 12f;
	public Color emptyCellColor = new Color(0.3f, 0.3f, 0.3f);

	/// <summary>
	/// line holds the row of the line on each reel.
	/// </summary>
	public void Init(int[] line, Color color)
	{
		int rows = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfRows;
		for (int reel = 0; reel < line.Length; reel++)
		{
			for (int row = 0; row < rows; row++)
			{
				GameObject cell = NGUITools.AddChild(gameObject, cellPrefab.gameObject);
				cell.name = "cell " + reel + "," + row;
				cell.transform.localPosition = new Vector3(reel * cellSize, -row * cellSize, 0);
				cell.GetComponent<UISprite>().color = line[reel] == row ? color : emptyCellColor;
			}
		}
	}
}
