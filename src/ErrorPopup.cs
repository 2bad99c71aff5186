/*
 * Shows a popup window with a title and a message. It hides the window when Continue is pressed,
 * and marks the news flash as read if the last ShowErrorPopup call asked for that.
 */
using UnityEngine;

public class ErrorPopup : MonoBehaviour
{
	private const string TITLE = "Title";
	private const string MESSAGE = "Message";
	public UILabel titleLabel;
	public UILabel messageLabel;
	/// <summary>
	/// The flag is static, so one flag serves the shared window and the last call decides its
	/// value.
	/// </summary>
	private static bool MarkAsRead = true;

	private void Start()
	{
	}

	public static void ShowErrorPopup(string title = "", string message = "", bool markAsRead = true)
	{
		ErrorPopup window = ConnectionlessPopupManager.GetWindow<ErrorPopup>();
		ErrorPopup.MarkAsRead = markAsRead;
		if (window.titleLabel != null)
		{
			window.titleLabel.text = title;
		}
		if (window.messageLabel != null)
		{
			window.messageLabel.text = message;
		}
		OtherWindowsManager.Instance.ShowWindow(window.gameObject, 100);
	}

	public void OnContinueButtonPressed()
	{
		if (ErrorPopup.MarkAsRead)
		{
			NewsFlash.MarkAsRead();
		}
		NGUITools.SetActive(gameObject, false);
	}
}
