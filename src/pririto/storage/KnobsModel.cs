using System;
using System.Collections;
using System.Globalization;

namespace pririto.storage
{
	/// <summary>
	/// The game's tuning switches ("knobs"): the RNG god and its high-balance drain, the
	/// progressive jackpot's rate and reset ranges, and the news flash.
	/// </summary>
	public class KnobsModel : JsonDictionary
	{
		public KnobsModel(IDictionary data) : base(data)
		{
		}

		public bool IsRNGGodEnabled()
		{
			return getBool("rng_god_enabled");
		}

		/// <summary>The credit balance from which spins may bleed.</summary>
		public int highBalanceThreshold()
		{
			return getInt("high_balance_threshold", 0);
		}

		/// <summary>The chance of a loss per spin while the balance is at or above the threshold.</summary>
		public float highBalanceDrain()
		{
			return Convert.ToSingle(data["high_balance_drain"], CultureInfo.InvariantCulture);
		}

		/// <summary>"enabled", and the "rate" and "reset" ranges as [low, high].</summary>
		public JsonDictionary getProgressiveJackpotConfiguration()
		{
			return getJsonDictionary("progressive_jackpot");
		}

		/// <summary>"message" and "expiration", or null when there is no news flash.</summary>
		public JsonDictionary getNewsFlashConfiguration()
		{
			return getJsonDictionary("news_flash");
		}
	}
}
