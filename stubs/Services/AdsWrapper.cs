// Stand-in for the ad network (no ad network here): no ad is ever available or shown; whether the player is a purchaser comes from the player's own purchase record.
using UnityEngine;

public static class AdsWrapper
{
	public static bool IsPurchaser()
	{
		return App.Player.TotalPurchase > 0f;
	}

	public static bool InterstitialAdsEnabled()
	{
		return false;
	}

	public static void ShowInterstitial(InterstitialContext context)
	{
		Debug.Log("AdsWrapper: no interstitial available for " + context);
	}

	/// <summary>False: no ad was shown.</summary>
	public static bool ShowIngameInterstitial()
	{
		Debug.Log("AdsWrapper: no in-game interstitial available");
		return false;
	}

	public static bool VideoRewardsAvailable()
	{
		return false;
	}
}
