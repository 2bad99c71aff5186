/*
 * Starts a store purchase of the serialized package name when the button receives a click message.
 */
using UnityEngine;

public class SpecialPurchaseButton : MonoBehaviour {

	[SerializeField]
	private string PackageName = "jewel_crush_no_ads";

	#region Public methods

	#endregion

	#region MonoBehaviour methods

	private void OnClick()
	{
		doPurchase();
	}

	#endregion

	#region Private methods

	private void doPurchase()
	{
		App.Purchases.Purchase(PackageName);
	}

	#endregion
}
