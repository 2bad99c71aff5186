// Stand-in for the device's properties (no phone here): this machine's operating system, language and platform; the hardware and advertising ids are empty.
using System;
using System.Globalization;

namespace pririto.plugins
{
	public static class DeviceProperties
	{
		public static string MacAddress
		{
			get { return string.Empty; }
		}

		public static string DeviceModel
		{
			get { return string.Empty; }
		}

		public static string OSVersion
		{
			get { return Environment.OSVersion.VersionString; }
		}

		public static string LanguageCode
		{
			get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }
		}

		public static string Platform
		{
			get { return Environment.OSVersion.Platform.ToString(); }
		}

		public static string Idfa
		{
			get { return string.Empty; }
		}
	}
}
