// Stand-in for the device's contact picker (no device contacts here): there are no contacts, so nothing is picked; a request is logged.
using UnityEngine;

namespace pririto.plugins
{
	public static class ContactsPlugin
	{
		public static bool ContactsExist()
		{
			return false;
		}

		public static void SelectContacts(bool multiple, int minimum, int maximum, string appName, string prompt, string smsText, string emailSubject, string emailBody)
		{
			Debug.Log("ContactsPlugin: select contacts \"" + prompt + "\": no contacts, nothing picked");
		}
	}
}
