// Stand-in for the device's ids (no phone here): this machine's name as the device id and the game's own version; no advertising id, country or account email.
using System;

public static class DeviceIdPlugin
{
	public static string GetDeviceId()
	{
		return Environment.MachineName;
	}

	public static string GetClientVersion()
	{
		return typeof(DeviceIdPlugin).Assembly.GetName().Version.ToString();
	}

	public static string GetGoogleAdId()
	{
		return string.Empty;
	}

	public static string GetCountry()
	{
		return string.Empty;
	}

	public static string GetEmail()
	{
		return string.Empty;
	}
}
