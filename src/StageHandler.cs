using UnityEngine;

/// <summary>
/// The older lobby's stages: groups of machines, each opened at a player level. The stage for the
/// player's level is shown, or the one before it when coming back to the previous stage.
/// </summary>
public class StageHandler : MonoSingleton<StageHandler>
{
	public GameObject[] stages;
	[Tooltip("The player level that opens each stage, in stage order")]
	public int[] stageUnlockLevels;

	private int currentStage;

	public void InitializeMenu()
	{
		foreach (GameObject stage in stages)
		{
			NGUITools.SetActive(stage, false);
		}
	}

	/// <summary>
	/// The last stage whose unlock level the player has reached; the first when none.
	/// </summary>
	public int GetStageIndexFromLevel(int level)
	{
		int index = 0;
		for (int i = 0; i < stageUnlockLevels.Length; i++)
		{
			if (level >= stageUnlockLevels[i])
			{
				index = i;
			}
		}
		return index;
	}

	public void ShowStage(int index)
	{
		currentStage = index;
		for (int i = 0; i < stages.Length; i++)
		{
			NGUITools.SetActive(stages[i], i == index);
		}
	}

	public void UpdateMenuItems(bool previous)
	{
		if (previous && currentStage > 0)
		{
			ShowStage(currentStage - 1);
		}
	}
}
