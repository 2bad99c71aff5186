using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

/// <summary>
/// A limited-time offer the player has bought: its sale type stays active for durationInMinutes
/// from the moment the duration was last set, and pricePoint is the best price paid for it.
/// </summary>
public class TimedSale
{
	public SaleType saleType;
	public float pricePoint;

	private DateTime startTime = DateTime.UtcNow;
	private int duration;

	public TimedSale()
	{
	}

	public TimedSale(Sale sale)
	{
		saleType = sale.saleType;
		pricePoint = sale.pricePoint;
	}

	/// <summary>
	/// Setting the duration starts it from now, so an extension sets the remaining time plus the
	/// extra time.
	/// </summary>
	public int durationInMinutes
	{
		get
		{
			return duration;
		}
		set
		{
			duration = value;
			startTime = DateTime.UtcNow;
		}
	}

	public bool LimitedTimeActive()
	{
		return DateTime.UtcNow < startTime.AddMinutes(duration);
	}

	/// <summary>
	/// Zero once the offer has ended.
	/// </summary>
	public TimeSpan GetRemainingActiveTime()
	{
		TimeSpan remaining = startTime.AddMinutes(duration) - DateTime.UtcNow;
		return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
	}

	public int GetRemainingTimeInMinutes()
	{
		return (int)GetRemainingActiveTime().TotalMinutes;
	}

	public string Encode()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("sale_type", (int)saleType);
		data.Add("price_point", pricePoint);
		data.Add("start", startTime.Ticks);
		data.Add("duration", duration);
		return Json.Serialize(data);
	}

	public void Decode(Dictionary<string, object> data)
	{
		saleType = (SaleType)Convert.ToInt32(data["sale_type"], CultureInfo.InvariantCulture);
		pricePoint = Convert.ToSingle(data["price_point"], CultureInfo.InvariantCulture);
		startTime = new DateTime(Convert.ToInt64(data["start"], CultureInfo.InvariantCulture), DateTimeKind.Utc);
		duration = Convert.ToInt32(data["duration"], CultureInfo.InvariantCulture);
	}
}
