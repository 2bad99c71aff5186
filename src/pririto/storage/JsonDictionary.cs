using System;
using System.Collections;
using System.Globalization;

namespace pririto.storage
{
	/// <summary>
	/// Typed reading of a JSON object (as MiniJSON gives it): each getter answers its default, or
	/// false, null and zero, when the key is missing.
	/// </summary>
	public class JsonDictionary
	{
		/// <summary>1970-01-01 00:00 UTC, where epoch times start; also the "never" of a date.</summary>
		public static readonly DateTime UnixTimeZero = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		protected IDictionary data;

		public JsonDictionary(IDictionary data)
		{
			this.data = data;
		}

		public IDictionary getData()
		{
			return data;
		}

		public string getString(string key, string defaultValue)
		{
			object value = data[key];
			return value == null ? defaultValue : value.ToString();
		}

		public int getInt(string key, int defaultValue)
		{
			object value = data[key];
			return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public bool getBool(string key)
		{
			object value = data[key];
			return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public IList getList(string key)
		{
			return data[key] as IList;
		}

		public JsonDictionary getJsonDictionary(string key)
		{
			IDictionary value = data[key] as IDictionary;
			return value == null ? null : new JsonDictionary(value);
		}

		/// <summary>A time given in seconds since UnixTimeZero, in UTC.</summary>
		public DateTime getEpochInUTC(string key)
		{
			object value = data[key];
			return value == null ? UnixTimeZero : UnixTimeZero.AddSeconds(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
	}
}
