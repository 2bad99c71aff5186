using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace pririto.storage.utils
{
	/// <summary>
	/// A coupon the player holds: an offer of credits (Amount plus Bonus) for a price, redeemed by
	/// buying its store product, until it expires. Built from a coupon definition (data/coupons) and
	/// saved with the player in the same form plus its expiration.
	/// </summary>
	public class Coupon
	{
		private string id = string.Empty;
		private string couponType = string.Empty;
		private string name = string.Empty;
		private string description = string.Empty;
		private int amount;
		private int bonus;
		private float price;
		private DateTime expirationDate = DateTime.UtcNow;
		private bool expired;

		/// <summary>
		/// Reads "id", "coupon_type", "name", "description", "credits", "bonus", "sale_price" and, when
		/// saved before, "expiration" (UTC ticks) and "expired".
		/// </summary>
		public void Decode(Dictionary<string, object> data)
		{
			id = data["id"].ToString();
			couponType = data["coupon_type"].ToString();
			name = data.ContainsKey("name") ? data["name"].ToString() : string.Empty;
			description = data.ContainsKey("description") ? data["description"].ToString() : string.Empty;
			amount = data.ContainsKey("credits") ? Convert.ToInt32(data["credits"], CultureInfo.InvariantCulture) : 0;
			bonus = data.ContainsKey("bonus") ? Convert.ToInt32(data["bonus"], CultureInfo.InvariantCulture) : 0;
			price = data.ContainsKey("sale_price") ? Convert.ToSingle(data["sale_price"], CultureInfo.InvariantCulture) : 0f;
			if (data.ContainsKey("expiration"))
			{
				expirationDate = new DateTime(Convert.ToInt64(data["expiration"], CultureInfo.InvariantCulture), DateTimeKind.Utc);
			}
			expired = data.ContainsKey("expired") && Convert.ToBoolean(data["expired"]);
		}

		public IDictionary Encode()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("id", id);
			data.Add("coupon_type", couponType);
			data.Add("name", name);
			data.Add("description", description);
			data.Add("credits", amount);
			data.Add("bonus", bonus);
			data.Add("sale_price", price);
			data.Add("expiration", expirationDate.Ticks);
			data.Add("expired", expired);
			return data;
		}

		public void ExpireCoupon()
		{
			expired = true;
		}

		public override string ToString()
		{
			return string.Format("[Coupon {0} {1} {2}+{3} ${4} expires {5}]", id, couponType, amount, bonus, price, expirationDate);
		}

		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// The store product bought to redeem the coupon: the coupon definition's id.
		/// </summary>
		public string PurchaseId
		{
			get { return id; }
		}

		/// <summary>
		/// A CouponType name, kept as a string as it is saved.
		/// </summary>
		public string CouponType
		{
			get { return couponType; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Description
		{
			get { return description; }
		}

		public int Amount
		{
			get { return amount; }
		}

		public int Bonus
		{
			get { return bonus; }
		}

		public float Price
		{
			get { return price; }
		}

		/// <summary>
		/// UTC time the coupon stops being redeemable.
		/// </summary>
		public DateTime ExpirationDate
		{
			get { return expirationDate; }
			set { expirationDate = value; }
		}

		public bool Expired
		{
			get { return expired; }
		}
	}
}
