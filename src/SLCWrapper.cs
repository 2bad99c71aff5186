using UnityEngine;

/// <summary>
/// Loads scenes: first the game's own work before a scene changes (GameLevelLoadLogic), then the
/// engine's Application.LoadLevel.
/// </summary>
public static class SLCWrapper
{
	public static void LoadLevel(string sceneName)
	{
		GameLevelLoadLogic.Execute(sceneName);
		Application.LoadLevel(sceneName);
	}
}
