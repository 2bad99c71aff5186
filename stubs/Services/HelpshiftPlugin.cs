// Stand-in for the Helpshift help desk (no help desk here): each request is logged.
using UnityEngine;

public class HelpshiftPlugin
{
	private static HelpshiftPlugin instance;

	public static HelpshiftPlugin Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HelpshiftPlugin();
			}
			return instance;
		}
	}

	public void ShowFAQs()
	{
		Debug.Log("HelpshiftPlugin: FAQs requested");
	}

	public void ShowSupport()
	{
		Debug.Log("HelpshiftPlugin: support requested");
	}
}
