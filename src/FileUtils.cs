using UnityEngine;

/// <summary>
/// The game's log helper for debug traces.
/// </summary>
public static class FileUtils
{
	public static void DebugLog(string message)
	{
		Debug.Log(message);
	}
}
