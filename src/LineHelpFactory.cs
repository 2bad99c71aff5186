/*
 * Fills this object's UIGrid with one LineHelpBlock per payline of the SlotsEngine machine. It
 * starts at startLine, stops after maxLines blocks, and then lays the grid out once.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class LineHelpFactory : MonoBehaviour 
{
    public LineHelpBlock lineBlockPrefab;

	[Tooltip("Start at this line")]
    public int startLine;

    [Tooltip("Maximum number of lines to show on this factory (use this to split into pages)")]
    public int maxLines = 120;

    private void Start() 
    {
        UIGrid lineGrid = gameObject.GetComponent<UIGrid>();

        if (startLine >= MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfLines)
        {
            return;
        }

        for (int i = startLine; i < MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfLines; i++)
        {
            if (i >= startLine + maxLines)
            {
                break;	
            }
            int[] line = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.lineStrings[i];
            GameObject go = NGUITools.AddChild(gameObject, lineBlockPrefab.gameObject);
            LineHelpBlock linehelp = go.GetComponent<LineHelpBlock>();

            // The color lookup takes i + 1, a one-based line number, while lineStrings is indexed
            // from zero.
            linehelp.Init(line, MonoSingleton<LinesManager>.Instance.GetLineColor(i + 1));
        }

        lineGrid.Reposition(false);

	}
}
