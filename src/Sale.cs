using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

/// <summary>
/// The player's current personal sale, built and kept by SalesHandler: its type, the credits it
/// gives, when it expires and, for a timed sale, its price point and the credits package bought
/// for it.
/// </summary>
public class Sale
{
	public SaleType saleType;
	public decimal amount;
	public DateTime expirationTime = DateTime.UtcNow;
	public float pricePoint;
	public int packageIndex = -1;

	/// <summary>
	/// Types 21 and above are the timed sales.
	/// </summary>
	public bool IsTimedSale
	{
		get
		{
			return (int)saleType >= (int)SaleType.TimedSale1_Jackpot;
		}
	}

	/// <summary>
	/// A sale can be offered until its expiration time.
	/// </summary>
	public bool Valid
	{
		get
		{
			return DateTime.UtcNow < expirationTime;
		}
	}

	public string Encode()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("sale_type", (int)saleType);
		data.Add("amount", amount.ToString(CultureInfo.InvariantCulture));
		data.Add("expiration", expirationTime.Ticks);
		data.Add("price_point", pricePoint);
		data.Add("package_index", packageIndex);
		return Json.Serialize(data);
	}

	public void Decode(Dictionary<string, object> data)
	{
		saleType = (SaleType)Convert.ToInt32(data["sale_type"], CultureInfo.InvariantCulture);
		amount = decimal.Parse(data["amount"].ToString(), CultureInfo.InvariantCulture);
		expirationTime = new DateTime(Convert.ToInt64(data["expiration"], CultureInfo.InvariantCulture), DateTimeKind.Utc);
		pricePoint = Convert.ToSingle(data["price_point"], CultureInfo.InvariantCulture);
		packageIndex = Convert.ToInt32(data["package_index"], CultureInfo.InvariantCulture);
	}
}
