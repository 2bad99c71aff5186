using UnityEngine;

/// <summary>
/// A short message about a win, shown for a while and then hidden.
/// </summary>
public class WinMessage : MonoBehaviour
{
	public UILabel messageLabel;
	public float displayTime = 2f;

	public void ShowMessage(string message)
	{
		messageLabel.text = message;
		NGUITools.SetActive(gameObject, true);
		CancelInvoke("Hide");
		Invoke("Hide", displayTime);
	}

	void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
