// Stand-in for the device's installed apps list (no device here): the list is never fetched, so it holds none.
namespace pririto.plugins
{
	public static class InstalledAppsPlugin
	{
		public static bool HasFetchedInstalledApps()
		{
			return false;
		}

		public static int GetNetworkAppsCount()
		{
			return 0;
		}
	}
}
