using System.Collections.Generic;
using pririto.storage;
using pririto.storage.utils;

public class InGamePurchasesSettings {

	/// <summary>
	/// Builds the product id list for in-game purchases: the configured no-ads key always, plus
	/// fixed ids only for the FairyTale and SlotsHeaven games.
	/// </summary>
	public static List<string> GetInGamePurchases() {
		List<string> purchases = new List<string>();
		purchases.Add(App.Config.Key("noAdsUpgrade"));
		// game specific ingame purchases
		if (SlotsApp.getGame() == SlotsApp.GameNames.FairyTale) {
			purchases.Add("slots_fairy_tale_buyboth1");
		}
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsHeaven) {
			purchases.Add("slots_powerspin_6");
			purchases.Add("slots_powerspin_7");
			purchases.Add("slots_powerspin_8");
		}
		return purchases;
	}

}
