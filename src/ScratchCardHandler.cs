using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Puts a scratch card on every paid purchase that gives credits. The tiers come from the TextAsset
/// "scratch_cards" in the data folder (App.Config.ResourcesDataPath), cheapest first: the card of
/// the dearest tier whose min_price the price paid reaches, hiding percent of the purchase's
/// credits. The card credits its amount when the player collects it (ScratchCard).
/// </summary>
public class ScratchCardHandler
{
	private const string RESOURCE = "scratch_cards";

	/// <summary>
	/// Debug: each purchase gets the next tier in turn, whatever its price.
	/// </summary>
	public static bool toggleIter = false;

	private static ScratchCardHandler instance;
	private static int iteration = 0;

	private List<ScratchCardType> types = new List<ScratchCardType>();
	private List<float> minPrices = new List<float>();
	private List<decimal> percents = new List<decimal>();

	public static ScratchCardHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ScratchCardHandler();
			}
			return instance;
		}
	}

	private ScratchCardHandler()
	{
		TextAsset asset = Resources.Load(App.Config.ResourcesDataPath + "/" + RESOURCE) as TextAsset;
		foreach (object entry in (List<object>)Json.Deserialize(asset.text))
		{
			Dictionary<string, object> tier = (Dictionary<string, object>)entry;
			types.Add((ScratchCardType)Enum.Parse(typeof(ScratchCardType), tier["type"].ToString()));
			minPrices.Add(Convert.ToSingle(tier["min_price"], CultureInfo.InvariantCulture));
			percents.Add(Convert.ToDecimal(tier["percent"], CultureInfo.InvariantCulture));
		}
	}

	public void ProcessPurchase(ref PurchaseModel purchase)
	{
		if (purchase.SalePrice <= 0f || purchase.Credits <= 0)
		{
			return;
		}

		int tier = 0;
		if (toggleIter)
		{
			tier = iteration % types.Count;
			iteration++;
		}
		else
		{
			for (int i = 0; i < types.Count; i++)
			{
				if (purchase.SalePrice >= minPrices[i])
				{
					tier = i;
				}
			}
		}

		purchase.TypeOfScratchcard = types[tier];
		purchase.ScratchCardAmount = Math.Floor(purchase.Credits * percents[tier] / 100m);
	}
}
