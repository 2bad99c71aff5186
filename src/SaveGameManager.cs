using UnityEngine;

/// <summary>
/// Advises the player, once, to save their progress by connecting: the Facebook login window.
/// </summary>
public class SaveGameManager : MonoBehaviour
{
	private const string ADVICE_SHOWN = "save_progress_advice_shown";

	public void showSaveProgressAdvice()
	{
		if (PlayerPrefs.HasKey(ADVICE_SHOWN))
		{
			return;
		}
		PlayerPrefs.SetInt(ADVICE_SHOWN, 1);
		PlayerPrefs.Save();
		ConnectionlessPopupManager.EnableWindow<FacebookLoginPopup>(Priority.Normal, true);
	}
}
