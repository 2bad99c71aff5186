// Stand-in for the analytics purchase report (no analytics service here): each purchase is tracked through App.Tracker, which logs it.
using System.Collections.Generic;

public class TrackingHandler
{
	private static TrackingHandler instance;

	public static TrackingHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TrackingHandler();
			}
			return instance;
		}
	}

	public void ProcessPurchase(PurchaseModel purchase, NativePurchase nativePurchase)
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties.Add("product_id", nativePurchase.Sku);
		properties.Add("price", purchase.SalePrice);
		App.Tracker.track("Purchase", properties);
	}
}
