using UnityEngine;

/// <summary>
/// In the editor, remembers the last machine played so that starting the game scene directly
/// opens it again. Outside the editor there is no last level.
/// </summary>
public class LoadLastLevelInEditor : MonoBehaviour
{
	private const string LastLevelKey = "LoadLastLevelInEditor_lastLevel";

	public void SaveLastLevel(string levelName)
	{
		if (Application.isEditor)
		{
			PlayerPrefs.SetString(LastLevelKey, levelName);
		}
	}

	public string GetLastLevel()
	{
		if (Application.isEditor)
		{
			return PlayerPrefs.GetString(LastLevelKey, string.Empty);
		}
		return string.Empty;
	}
}
