using System.Collections;
using pririto.storage.utils;

/// <summary>
/// The company's own devices, listed by device id at the config's ResourcesDataPath/company_devices:
/// only there do the debug tools open.
/// </summary>
public static class AllowedDevices
{
	private static IList companyDevices;

	public static bool CompanyDevice()
	{
		if (companyDevices == null)
		{
			companyDevices = (IList)new DataStoring().LoadFromResources(App.Config.ResourcesDataPath + "/company_devices")["devices"];
		}
		return companyDevices.Contains(DeviceIdPlugin.GetDeviceId());
	}
}
