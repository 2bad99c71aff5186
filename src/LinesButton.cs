using UnityEngine;

/// <summary>
/// Shows how many lines the machine plays.
/// </summary>
public class LinesButton : MonoSingleton<LinesButton>
{
	public UILabel linesLabel;

	void Start()
	{
		UpdateLinesLabel();
	}

	public void UpdateLinesLabel()
	{
		linesLabel.text = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.lineLevelSelection.ToString();
	}
}
