using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using pririto.storage;

/// <summary>
/// One purchase as the store deals with it: a package or coupon record from the data tables, or an
/// empty model that a handler fills (a subscription, a sale). The handlers pass it on by ref and add
/// to it; the receipts are read from it afterwards.
/// </summary>
public class PurchaseModel
{
	public string Id = string.Empty;
	public Consumable PurchaseType = Consumable.credits;

	/// <summary>The price paid, in dollars.</summary>
	public float SalePrice;
	/// <summary>The regular price shown crossed out, in dollars.</summary>
	public float FalsePrice;
	/// <summary>The price threshold GetTargetPackageToPrice matches against; 0 when the package has none.</summary>
	public float TargetSalePrice;
	/// <summary>The icon size of the package (1 for the smallest).</summary>
	public int PurchaseScale = 1;

	public decimal Credits;
	public int Keys;
	public int Powerups;
	public int Eggs;

	/// <summary>Set by ClubsBonusHandler when the purchase earned club points.</summary>
	public bool ClubsApplied;
	public int ClubsContribution;

	/// <summary>Set by ScratchCardHandler: the credits under the scratch card, 0 for none.</summary>
	public decimal ScratchCardAmount;
	public ScratchCardType TypeOfScratchcard;

	public PurchaseModel()
	{
	}

	/// <summary>
	/// Reads a package or coupon record: "id", "type" (a Consumable name, credits when missing),
	/// "sale_price", "price", "target_sale_price", "scale", "credits" (plus a coupon's "bonus"),
	/// "keys", "powerups", "eggs".
	/// </summary>
	public PurchaseModel(JsonDictionary package)
	{
		IDictionary data = package.getData();
		Id = package.getString("id", string.Empty);
		PurchaseType = (Consumable)Enum.Parse(typeof(Consumable), package.getString("type", Consumable.credits.ToString()));
		SalePrice = (float)Number(data, "sale_price");
		FalsePrice = (float)Number(data, "price");
		TargetSalePrice = (float)Number(data, "target_sale_price");
		PurchaseScale = data.Contains("scale") ? (int)Number(data, "scale") : 1;
		Credits = Number(data, "credits") + Number(data, "bonus");
		Keys = (int)Number(data, "keys");
		Powerups = (int)Number(data, "powerups");
		Eggs = (int)Number(data, "eggs");
	}

	/// <summary>
	/// Shown as on sale when the regular price is above the price paid.
	/// </summary>
	public bool IsSale
	{
		get
		{
			return FalsePrice > SalePrice;
		}
	}

	/// <summary>
	/// The receipt lines of this purchase: one per consumable it holds, in the order credits, keys,
	/// powerups, eggs.
	/// </summary>
	public List<ConsumableAmountPair> EasyAmountsList
	{
		get
		{
			List<ConsumableAmountPair> amounts = new List<ConsumableAmountPair>();
			AddAmount(amounts, Consumable.credits, Credits);
			AddAmount(amounts, Consumable.keys, Keys);
			AddAmount(amounts, Consumable.powerups, Powerups);
			AddAmount(amounts, Consumable.eggs, Eggs);
			return amounts;
		}
	}

	/// <summary>
	/// Adds a reward given on top of the package, named as App.Rewards names it ("credits", ...).
	/// </summary>
	public void AddReward(string reward, int amount)
	{
		switch ((Consumable)Enum.Parse(typeof(Consumable), reward))
		{
			case Consumable.credits:
				Credits += amount;
				break;
			case Consumable.keys:
				Keys += amount;
				break;
			case Consumable.powerups:
				Powerups += amount;
				break;
			case Consumable.eggs:
				Eggs += amount;
				break;
		}
	}

	public override string ToString()
	{
		return string.Format("[{0} {1} ${2} credits={3}]", Id, PurchaseType, SalePrice, Credits);
	}

	private void AddAmount(List<ConsumableAmountPair> amounts, Consumable consumable, decimal amount)
	{
		if (amount > 0)
		{
			amounts.Add(new ConsumableAmountPair(consumable, amount, PurchaseScale, ReceiptType.PURCHASE));
		}
	}

	private static decimal Number(IDictionary data, string key)
	{
		if (!data.Contains(key) || data[key] == null)
		{
			return 0;
		}
		return Convert.ToDecimal(data[key], CultureInfo.InvariantCulture);
	}
}
