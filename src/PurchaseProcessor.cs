using System;
using pririto.storage;
using UnityEngine;

/// <summary>
/// The game's side of a billing answer (App.Purchases hands every answer but the subscription's
/// here). A paid product is one of:
/// - a special purchase (no ads, jackpot wedge, ...): its SpecialPurchaseHandler handles it;
/// - a treasure chest pack: DailyTreasureManager gives its chances;
/// - a store package or a coupon: its record is credited to the player;
/// - the current personal sale's product: SalesHandler credits the sale.
/// The purchase is then recorded on the player, the handlers run, the player is saved and the store
/// shows the receipts. A failed answer goes to the special purchases' handlers when it is theirs,
/// and to the store, which shows its failure window and queues it.
/// </summary>
public static class PurchaseProcessor
{
	public static void ProcessPaid(NativePurchase purchase)
	{
		string sku = purchase.Sku;

		if (IsSpecialPurchase(sku))
		{
			PurchaseModel special = new PurchaseModel();
			special.Id = sku;
			SpecialPurchaseManager.Instance.HandlePurchased(special);
			return;
		}

		if (sku.StartsWith("_chest") && DailyTreasureManager.Instance != null)
		{
			DailyTreasureManager.Instance.PurchasedChance(int.Parse(sku.Substring("_chest".Length)));
			return;
		}

		// Package definitions are searched before coupon definitions, as StoreController does.
		JsonDictionary package = PackagesManager.GetPackageById(sku);
		JsonDictionary coupon = package == null ? CouponsHandler.GetCouponDefinitionById(sku) : null;
		bool isSale = false;

		PurchaseModel model;
		if (package != null)
		{
			model = new PurchaseModel(package);
		}
		else if (coupon != null)
		{
			model = new PurchaseModel(coupon);
		}
		else
		{
			Sale sale = SalesHandler.Instance.GetCurrentSale();
			isSale = sale != null && sku == SalesHandler.GetPurchaseIdBySaleType(sale.saleType);
			if (!isSale)
			{
				Debug.LogError("PurchaseProcessor: paid product " + sku + " is no package, coupon, sale or special purchase");
				return;
			}
			// The sale's credits come from SalesHandler below; its price is known now, so the
			// purchase record and the timed-sale check see it.
			model = new PurchaseModel();
			model.Id = sku;
			model.SalePrice = sale.IsTimedSale ? sale.pricePoint : SalesHandler.GetPriceBySaleType(sale.saleType);
		}

		foreach (ConsumableAmountPair amount in model.EasyAmountsList)
		{
			DefaultHandler.RewardPlayer(amount.Key, (int)amount.Value);
		}

		RegisterPurchase(model);
		DailyGoalsManager.sendEvent(GoalType.Purchase, 0, 1);

		// Timed sales first: SalesHandler clears the current sale that TimedSalesHandler reads.
		TimedSalesHandler.Instance.ProcessPurchase(ref model, ref purchase);
		if (isSale)
		{
			SalesHandler.Instance.ProcessPurchase(ref model);
		}
		ScratchCardHandler.Instance.ProcessPurchase(ref model);
		VipHandler.Instance.ProcessPurchase(ref model);
		ClubsBonusHandler.Instance.ProcessPurchase(ref model);
		TrackingHandler.Instance.ProcessPurchase(model, purchase);

		if (coupon != null)
		{
			// A redeemed coupon is used up.
			App.Player.DeleteCoupon(sku);
			App.Player.last_used_coupon = sku;
		}

		App.Player.SaveState();

		StoreController.HandlePurchased(model);
	}

	public static void ProcessFailed(string sku, string error)
	{
		if (IsSpecialPurchase(sku))
		{
			SpecialPurchaseManager.Instance.ErrorInPurchase(error);
		}

		NativePurchase failed = new NativePurchase();
		failed.Sku = sku;
		StoreController.HandlePurchaseFailed(failed);
	}

	/// <summary>
	/// Whether a SpecialPurchaseHandler on the SpecialPurchaseManager takes this product.
	/// </summary>
	private static bool IsSpecialPurchase(string sku)
	{
		if (SpecialPurchaseManager.Instance == null)
		{
			return false;
		}
		foreach (SpecialPurchaseHandler handler in SpecialPurchaseManager.Instance.GetComponents<SpecialPurchaseHandler>())
		{
			if (handler.CanHandlePurchase(sku))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Records the purchase on the player, as SubscriptionHandler.RegisterPurchase does.
	/// </summary>
	private static void RegisterPurchase(PurchaseModel purchase)
	{
		Player player = App.Player;
		string lastMaxItemPurchased = player.MaxItemPurchased;
		player.MaxItemPurchased = purchase.Id;
		player.last_purchase = DateTime.UtcNow;
		player.TotalPurchase += purchase.SalePrice;
		player.TotalRevenue += (int)(purchase.SalePrice * 100);
		player.LastPurchasePrice = purchase.SalePrice;
		player.NumPurchase++;

		if (string.IsNullOrEmpty(lastMaxItemPurchased))
			player.SamePurchases = true;
		else if (lastMaxItemPurchased != player.MaxItemPurchased)
			player.SamePurchases = false;
	}
}
