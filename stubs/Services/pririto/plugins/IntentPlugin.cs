// Stand-in for the device's share intents (no device or social app here): nothing is shared; the request is logged.
using UnityEngine;

namespace pririto.plugins
{
	public static class IntentPlugin
	{
		public enum Network
		{
			TWITTER
		}

		public static void showIntent(Network network, string text, string imagePath, string url)
		{
			Debug.Log("IntentPlugin: share to " + network + " \"" + text + "\" not sent (no device)");
		}
	}
}
