/*
 * Routes store results to the SpecialPurchaseHandler components on the same object, which Awake
 * collects. A success goes to the first handler whose CanHandlePurchase accepts the id. A failure
 * is logged and passed to every handler.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class SerializableIAP : pririto.storage.SerializedKeyValuePair<string, SpecialPurchaseHandler>
{
}

public class SpecialPurchaseManager : MonoSingleton<SpecialPurchaseManager>
{
	private SpecialPurchaseHandler[] handlers;

	private bool hasInitialized = false;
	private void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");

		handlers = this.gameObject.GetComponents<SpecialPurchaseHandler>();
	}

	private SpecialPurchaseHandler GetHandler(string id)
	{
		// Enumerable.First throws InvalidOperationException when no handler accepts the id; if
		// several accept it, component order decides.
		return handlers.First(b => b.CanHandlePurchase(id));
	}

	private void OnDataReady ()
	{
		Initialize();
	}

	private void Initialize()
	{
		if(hasInitialized)
			return;
		
		hasInitialized = true;
	}

	public void ErrorInPurchase(string errorMessage) {

		D.LogClientError("FAILED: "+errorMessage, null);

		foreach(SpecialPurchaseHandler handler in handlers) {

			handler.HandlePurchaseFailed();
		}

	}

	public void HandlePurchased(PurchaseModel p)
	{
		DelegatePurchaseToHandler(p.Id);
	}

	public void DelegatePurchaseToHandler(string purchased)
	{

		var handler = GetHandler(purchased);
			handler.HandlePurchase(purchased);
	}
}
