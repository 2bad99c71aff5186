using UnityEngine;

/// <summary>
/// A stack of coins shown with an amount won, for a while after a win.
/// </summary>
public class GeneralCoinStackManager : MonoBehaviour
{
	public GameObject coinStack;
	public UILabel amountLabel;
	public float showTime = 2f;

	private Vector3 defaultPosition;

	void Awake()
	{
		defaultPosition = transform.localPosition;
	}

	public void PlayStackAnimation(decimal amount)
	{
		amountLabel.text = amount.ToString(Game.numberFormat);
		NGUITools.SetActive(coinStack, true);
		CancelInvoke("HideStack");
		Invoke("HideStack", showTime);
	}

	void HideStack()
	{
		NGUITools.SetActive(coinStack, false);
	}

	/// <summary>
	/// Puts the stack back where it was placed in the scene.
	/// </summary>
	public void ResetToDefaultPosition()
	{
		transform.localPosition = defaultPosition;
	}
}
