using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using pririto.storage;
using UnityEngine;

/// <summary>
/// The store's package table, read once from the TextAsset "packages" in the data folder
/// (App.Config.ResourcesDataPath): one list of package records per consumable ("credits", "keys",
/// ...), each ordered by price ascending (the store's price searches rely on it), and a "specials" list of the packages sold outside the
/// store tabs (the treasure chest chances).
/// </summary>
public static class PackagesManager
{
	private const string RESOURCE = "packages";
	private const string SPECIALS = "specials";

	private static Dictionary<string, List<JsonDictionary>> packages;
	private static List<Dictionary<string, object>> specialPackages;

	/// <summary>
	/// The packages of one consumable, as JsonDictionary records in table order; null when the table
	/// has none of that kind.
	/// </summary>
	public static IList GetPackages(string consumable)
	{
		Load();
		List<JsonDictionary> list;
		if (packages.TryGetValue(consumable, out list))
		{
			return list;
		}
		return null;
	}

	/// <summary>
	/// The package with this id from any of the store's lists, or null.
	/// </summary>
	public static JsonDictionary GetPackageById(string id)
	{
		Load();
		foreach (List<JsonDictionary> list in packages.Values)
		{
			foreach (JsonDictionary package in list)
			{
				if (package.getString("id", string.Empty) == id)
				{
					return package;
				}
			}
		}
		return null;
	}

	public static JsonDictionary GetPackageByIndex(string consumable, int index)
	{
		return (JsonDictionary)GetPackages(consumable)[index];
	}

	public static List<Dictionary<string, object>> GetSpecialPackages()
	{
		Load();
		return specialPackages;
	}

	/// <summary>
	/// The regular (crossed out) price of a package.
	/// </summary>
	public static float GetPriceByIndex(string consumable, int index)
	{
		return Convert.ToSingle(Field(GetPackageByIndex(consumable, index), "price"), CultureInfo.InvariantCulture);
	}

	public static float GetSalePriceByIndex(string consumable, int index)
	{
		return Convert.ToSingle(Field(GetPackageByIndex(consumable, index), "sale_price"), CultureInfo.InvariantCulture);
	}

	public static int GetCreditsAmountByIndex(string consumable, int index)
	{
		return GetTotalAmountByPackage(GetPackageByIndex(consumable, index), App.Rewards.CREDITS);
	}

	public static string GetIdByIndex(string consumable, int index)
	{
		return GetPackageByIndex(consumable, index).getString("id", string.Empty);
	}

	/// <summary>
	/// Credits per dollar of the cheapest credits package.
	/// </summary>
	public static float GetAmountPerUnitSpent()
	{
		return GetCreditsAmountByIndex(App.Rewards.CREDITS, 0) / GetSalePriceByIndex(App.Rewards.CREDITS, 0);
	}

	/// <summary>
	/// How much of a reward ("credits", "keys", ...) a package gives; 0 when it gives none.
	/// </summary>
	public static int GetTotalAmountByPackage(JsonDictionary package, string reward)
	{
		object amount = Field(package, reward);
		return amount == null ? 0 : Convert.ToInt32(amount, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The credits of the VIP sale.
	/// </summary>
	public static int GetAMillionCredits()
	{
		return 1000000;
	}

	/// <summary>
	/// Whether the package table has been read.
	/// </summary>
	public static bool GetMapOrLocalAssetsLoaded()
	{
		return packages != null;
	}

	private static object Field(JsonDictionary package, string key)
	{
		IDictionary data = package.getData();
		return data.Contains(key) ? data[key] : null;
	}

	private static void Load()
	{
		if (packages != null)
		{
			return;
		}

		TextAsset asset = Resources.Load(App.Config.ResourcesDataPath + "/" + RESOURCE) as TextAsset;
		Dictionary<string, object> table = Json.Deserialize(asset.text) as Dictionary<string, object>;

		packages = new Dictionary<string, List<JsonDictionary>>();
		specialPackages = new List<Dictionary<string, object>>();
		foreach (KeyValuePair<string, object> entry in table)
		{
			if (entry.Key == SPECIALS)
			{
				foreach (object special in (List<object>)entry.Value)
				{
					specialPackages.Add((Dictionary<string, object>)special);
				}
				continue;
			}

			// Each record takes the name of its list as its type, which PurchaseModel reads.
			List<JsonDictionary> list = new List<JsonDictionary>();
			foreach (object package in (List<object>)entry.Value)
			{
				Dictionary<string, object> record = (Dictionary<string, object>)package;
				record["type"] = entry.Key;
				list.Add(new JsonDictionary(record));
			}
			packages.Add(entry.Key, list);
		}
	}
}
