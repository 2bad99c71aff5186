using UnityEngine;

/// <summary>
/// Asks the device to show the game over the whole screen, system bars hidden. No device here
/// draws bars, so the request is only logged.
/// </summary>
public static class FullScreenManager
{
	public static void FireFullScreen()
	{
		Debug.Log("FullScreenManager: full screen requested");
	}
}
