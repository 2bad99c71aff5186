// Stand-in for the app store billing (no app store here): every purchase answers unpaid ("cancelled") through the game's own purchase processor; there is no active subscription.
using System;
using System.Collections.Generic;

/// <summary>
/// App.Purchases. A purchase is answered at once, inside the Purchase call. Only a test's own call
/// to AnswerNextPurchasePaid makes the next purchase answer paid: the subscription product then goes
/// to the subscription listeners, any other product to PurchaseProcessor.ProcessPaid.
/// </summary>
public class PurchasesComponent : AppComponent
{
	private static bool answerNextPaid;

	private readonly List<Action<NativePurchase>> subscriptionListeners = new List<Action<NativePurchase>>();

	public PurchasesComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
	}

	/// <summary>For tests only: the next purchase answers paid, once.</summary>
	public static void AnswerNextPurchasePaid()
	{
		answerNextPaid = true;
	}

	public void Purchase(string sku)
	{
		if (!answerNextPaid)
		{
			Log("purchase of " + sku + " not paid: cancelled");
			PurchaseProcessor.ProcessFailed(sku, "cancelled");
			return;
		}
		answerNextPaid = false;

		NativePurchase purchase = new NativePurchase();
		purchase.Sku = sku;
		purchase.PackageName = App.Config.gamePathName;
		purchase.Token = Guid.NewGuid().ToString();
		Log("purchase of " + sku + " paid (test answer), token " + purchase.Token);

		if (sku == App.StoreConfig.subscription)
		{
			foreach (Action<NativePurchase> listener in subscriptionListeners.ToArray())
			{
				listener(purchase);
			}
			return;
		}
		PurchaseProcessor.ProcessPaid(purchase);
	}

	public void addSubscriptionListener(Action<NativePurchase> listener)
	{
		subscriptionListeners.Add(listener);
	}

	/// <summary>Always null: no subscription is active.</summary>
	public NativePurchase GetActiveSubscription()
	{
		return null;
	}
}
