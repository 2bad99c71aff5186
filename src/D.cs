using UnityEngine;

/// <summary>
/// Reports the client's own errors to the log.
/// </summary>
public static class D
{
	public static void LogClientError(string message, Object context = null)
	{
		Debug.LogError(message, context);
	}
}
