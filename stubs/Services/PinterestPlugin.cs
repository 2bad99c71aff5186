// Stand-in for the Pinterest app (no Pinterest here): nothing can be pinned; a request is logged.
using UnityEngine;

public static class PinterestPlugin
{
	public static bool CanPinIt()
	{
		return false;
	}

	public static void PinIt(string url, string imageUrl, string description)
	{
		Debug.Log("PinterestPlugin: pin of " + url + " not sent (no Pinterest)");
	}
}
