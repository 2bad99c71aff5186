using UnityEngine;

/// <summary>
/// The window shown on a big win, with the credits won; it closes itself after displayTime.
/// </summary>
public class BigWinEffect : MonoBehaviour
{
	[Tooltip("Whether the coin stack also plays on a big win")]
	public bool showCoinStack;
	public UILabel winAmountLabel;
	public float displayTime = 3f;

	void OnEnable()
	{
		winAmountLabel.text = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.finalCreditPayout.ToString(Game.numberFormat);
		CancelInvoke("Close");
		Invoke("Close", displayTime);
	}

	void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
