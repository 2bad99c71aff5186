using UnityEngine;

/// <summary>
/// The window offering other ways to earn credits. The context it is opened in is set beforehand.
/// </summary>
public class EarnMoreWindow : MonoBehaviour
{
	public enum Context
	{
		OutOfCredits
	}

	private static Context context;

	public static void SetContext(Context newContext)
	{
		context = newContext;
	}
}
