using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using pririto.storage;
using pririto.storage.utils;
using UnityEngine;

/// <summary>
/// Awards, picks and redeems the player's coupons. The coupon definitions come from the TextAsset
/// "coupons" in the data folder (App.Config.ResourcesDataPath): "interval_hours" between two
/// coupons for a buyer, and the "coupons" list. Each definition has an id (the store product that
/// redeems it, ending in a digit like every product id), a coupon_type (a CouponType name), name,
/// description, credits, bonus, sale_price, price and duration_hours.
///
/// A player who has bought nothing gets the first-time (FTB) coupons, the definitions of type
/// first_time in their order, one after the other: the next one once the previous one has expired.
/// A buyer with no live coupon gets one of the other coupons at random, at most once per interval.
/// </summary>
public class CouponsHandler
{
	private const string RESOURCE = "coupons";
	private const string FIRST_TIME = "first_time";

	private static CouponsHandler instance;

	private static List<Dictionary<string, object>> definitions;
	private static double intervalHours;

	public static CouponsHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CouponsHandler();
			}
			return instance;
		}
	}

	/// <summary>
	/// Whether this game has any coupon to give.
	/// </summary>
	public static bool GameHasCoupons
	{
		get
		{
			return Definitions.Count > 0;
		}
	}

	/// <summary>
	/// The definition with this id, as a package-like record (credits, bonus, sale_price, price), or
	/// null.
	/// </summary>
	public static JsonDictionary GetCouponDefinitionById(string id)
	{
		foreach (Dictionary<string, object> definition in Definitions)
		{
			if (definition["id"].ToString() == id)
			{
				return new JsonDictionary(definition);
			}
		}
		return null;
	}

	/// <summary>
	/// Gives the player the coupon due now, if any, and returns it; null when none is due.
	/// </summary>
	public Coupon AwardCoupon()
	{
		Dictionary<string, object> definition = null;
		if (App.Player.TotalPurchase <= 0f)
		{
			List<Dictionary<string, object>> ftb = FirstTimeCoupons();
			int awarded = AwardedFTBCount();
			if (awarded < ftb.Count && (awarded == 0 || HasExpiredFTBCoupon(awarded)))
			{
				definition = ftb[awarded];
			}
		}
		else if (App.Player.Coupons.Count == 0 && (DateTime.UtcNow - App.Player.last_coupon).TotalHours >= IntervalHours)
		{
			List<Dictionary<string, object>> others = new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> d in Definitions)
			{
				if (d["coupon_type"].ToString() != FIRST_TIME)
				{
					others.Add(d);
				}
			}
			if (others.Count > 0)
			{
				definition = others[UnityEngine.Random.Range(0, others.Count)];
			}
		}

		if (definition == null)
		{
			return null;
		}

		Coupon coupon = new Coupon();
		coupon.Decode(definition);
		coupon.ExpirationDate = DateTime.UtcNow.AddHours(DurationHours(definition));
		App.Player.AddCoupon(coupon);
		return coupon;
	}

	/// <summary>
	/// The live coupon giving the most credits, or null when the player holds none.
	/// </summary>
	public Coupon GetBestCoupon()
	{
		Coupon best = null;
		foreach (Coupon coupon in App.Player.Coupons)
		{
			if (best == null || coupon.Amount + coupon.Bonus > best.Amount + best.Bonus)
			{
				best = coupon;
			}
		}
		return best;
	}

	/// <summary>
	/// Redeems a coupon by buying its store product; the purchase processor credits it.
	/// </summary>
	public void PurchaseCoupon(Coupon coupon)
	{
		App.Purchases.Purchase(coupon.PurchaseId);
	}

	/// <summary>
	/// Whether the n-th first-time coupon (counted from 1) was given and is over: its time has run
	/// out, or a later one has been given since.
	/// </summary>
	public bool HasExpiredFTBCoupon(int n)
	{
		int awarded = AwardedFTBCount();
		if (awarded > n)
		{
			return true;
		}
		if (awarded < n || n < 1)
		{
			return false;
		}
		double hours = DurationHours(FirstTimeCoupons()[n - 1]);
		return DateTime.UtcNow > App.Player.last_fresh_player_coupon.AddHours(hours);
	}

	/// <summary>
	/// Whether every first-time coupon has been given and is over.
	/// </summary>
	public bool HasExpiredAllFTBCoupons
	{
		get
		{
			return HasExpiredFTBCoupon(FirstTimeCoupons().Count);
		}
	}

	/// <summary>
	/// How many first-time coupons the player has been given: the position of the last one, which
	/// the player keeps as fresh_player_coupon.
	/// </summary>
	private int AwardedFTBCount()
	{
		List<Dictionary<string, object>> ftb = FirstTimeCoupons();
		for (int i = 0; i < ftb.Count; i++)
		{
			if (ftb[i]["id"].ToString() == App.Player.fresh_player_coupon)
			{
				return i + 1;
			}
		}
		return 0;
	}

	private List<Dictionary<string, object>> FirstTimeCoupons()
	{
		List<Dictionary<string, object>> ftb = new List<Dictionary<string, object>>();
		foreach (Dictionary<string, object> d in Definitions)
		{
			if (d["coupon_type"].ToString() == FIRST_TIME)
			{
				ftb.Add(d);
			}
		}
		return ftb;
	}

	private static double DurationHours(Dictionary<string, object> definition)
	{
		return Convert.ToDouble(definition["duration_hours"], CultureInfo.InvariantCulture);
	}

	private static List<Dictionary<string, object>> Definitions
	{
		get
		{
			Load();
			return definitions;
		}
	}

	private static double IntervalHours
	{
		get
		{
			Load();
			return intervalHours;
		}
	}

	private static void Load()
	{
		if (definitions != null)
		{
			return;
		}

		TextAsset asset = Resources.Load(App.Config.ResourcesDataPath + "/" + RESOURCE) as TextAsset;
		Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;
		intervalHours = Convert.ToDouble(data["interval_hours"], CultureInfo.InvariantCulture);
		definitions = new List<Dictionary<string, object>>();
		foreach (object definition in (List<object>)data["coupons"])
		{
			definitions.Add((Dictionary<string, object>)definition);
		}
	}
}
