namespace Kernel
{
	/// <summary>
	/// Names of the NotificationCenter notifications; each is also the name of the method that an
	/// observer receives it with.
	/// </summary>
	public static class Notifications
	{
		public const string OnDataReady = "OnDataReady";
		public const string OnStoreClose = "OnStoreClose";
	}
}
