using UnityEngine;

/// <summary>
/// Debug actions on the game's data.
/// </summary>
public static class DebugGame
{
	/// <summary>
	/// Starts over with a new player: without the created marker the player is made anew, and its
	/// save replaces the old one.
	/// </summary>
	public static void ResetPlayer()
	{
		PlayerPrefs.DeleteKey("player_client_created");
		App.Player = new Player();
		App.Player.Initialize();
		NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
	}
}
