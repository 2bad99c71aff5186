/*
 * Offers a Facebook connect bonus, shown as half the credits of the nearest credits package to
 * price 0, with thousands separators.
 */
using UnityEngine;

public class FacebookLoginPopup : MonoBehaviour
{
	[SerializeField] private UILabel creditsAmountLabel;	

	void OnEnable()
	{
		creditsAmountLabel.text = "+" + (StoreController.GetNearestPackagesToPrice(Consumable.credits, 0, 1)[0].Credits / 2).ToString("##,##0");
	}

	void Connect()
	{
		FacebookPlugin.PerformTask();
	}

	void Close()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
}
