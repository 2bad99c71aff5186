using UnityEngine;

/// <summary>
/// The window shown when the progressive jackpot is hit, with the jackpot won; it closes itself
/// after displayTime.
/// </summary>
public class JackPotWinEffect : MonoBehaviour
{
	public UILabel amountLabel;
	public float displayTime = 3f;

	void OnEnable()
	{
		if (Game.jackpot != null)
		{
			amountLabel.text = Game.jackpot.currentJackpotTotal().ToString(Game.numberFormat);
		}
		CancelInvoke("Close");
		Invoke("Close", displayTime);
	}

	void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
