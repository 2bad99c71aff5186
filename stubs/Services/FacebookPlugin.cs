// Stand-in for the Facebook SDK (no Facebook here): the player is not signed in, so nothing can be shared and a login attempt fails.
using UnityEngine;

public static class FacebookPlugin
{
	/// <summary>Not signed in, so the task on offer is to log in.</summary>
	public static string AvailableTask
	{
		get { return "task_login"; }
	}

	public static bool CanShareDialog()
	{
		return false;
	}

	public static void ShareDialog()
	{
		Debug.Log("FacebookPlugin: not signed in, nothing shared");
	}

	public static void PerformTask()
	{
		Debug.Log("FacebookPlugin: " + AvailableTask + " failed, not signed in");
	}
}
