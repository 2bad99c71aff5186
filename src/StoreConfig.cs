using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The store's settings (App.StoreConfig), read from the TextAsset "store" in Resources: the
/// store tabs, the product ids on sale, the subscription and the currency's name.
/// </summary>
public class StoreConfig
{
	private const string RESOURCE = "store";

	public Consumable[] availablePurchases;
	public List<string> PurchasePackages;
	public bool SubscriptionsEnabled;
	public string subscription;
	public CurrencyTheme CurrencyTheme;
	private List<string> salesIds;

	public static StoreConfig Load()
	{
		TextAsset asset = Resources.Load(RESOURCE) as TextAsset;
		Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;
		StoreConfig config = new StoreConfig();
		List<object> purchases = (List<object>)data["availablePurchases"];
		config.availablePurchases = purchases.ConvertAll(p => (Consumable)Enum.Parse(typeof(Consumable), (string)p)).ToArray();
		config.PurchasePackages = ((List<object>)data["purchasePackages"]).ConvertAll(p => (string)p);
		config.SubscriptionsEnabled = (bool)data["subscriptionsEnabled"];
		config.subscription = (string)data["subscription"];
		config.CurrencyTheme = new CurrencyTheme { MainCurrencyPrettyName = (string)data["mainCurrencyPrettyName"] };
		config.salesIds = ((List<object>)data["salesIds"]).ConvertAll(p => (string)p);
		return config;
	}

	/// <summary>The product ids of the sales, in the order they are searched.</summary>
	public List<string> GetSalesIds()
	{
		return salesIds;
	}
}
