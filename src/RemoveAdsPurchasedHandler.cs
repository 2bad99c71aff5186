/*
 * Handles the remove-ads package, whose id is read from the config key noAdsUpgrade. A successful
 * purchase stores the flag in PlayerPrefs as 2 and updates the player record. It then asks the
 * server handler to flush data, raises the static RemoveAdsPurchased event and shows a thank-you
 * notification.
 */
using System;
using UnityEngine;

public class RemoveAdsPurchasedHandler : SpecialPurchaseHandler
{
	public override string PackageId
	{
		get
		{
			return (App.Config.Key("noAdsUpgrade"));
		}
	}

	public static event EventHandler RemoveAdsPurchased;


	private static string noAdsKey = "player_no_ads";
	public static bool PurchasedRemoveAds
	{
		get
		{
			// Only stored values above 1 count as purchased, so the 2 written on purchase reads
			// true, and 0 or 1 read false.
			return PlayerPrefs.GetInt(noAdsKey, 0) > 1;
		}
		set
		{
			PlayerPrefs.SetInt(noAdsKey, value ? 2 : 0);
		}
	}

	public static bool PlayerSeesAds
	{
		get
		{
			if (App.Storage == null)
				return false;
			
			if (!FeatureLocker.IsFeatureUnlocked("ADS",9))
				return false;

			return  AdsWrapper.InterstitialAdsEnabled() ;
		}
	}
	
	private bool initialized = false;
	
	public override void HandlePurchase(string id)
	{
		Debug.Log("PURCHASED NO ADS");
		PlayerPrefs.SetInt(noAdsKey,2);
		PlayerPrefs.Save();
		App.Player.no_ads = 2;
		App.Player.MaxItemPurchased = "removeads1";
		App.Player.TotalPurchase += 2.99f;
		ServerHandler.Instance.RequestDataFlush();
        RaiseRemoveAdsPurchased();
		MonoSingleton<StoreController>.Instance.ShowNotification("remove_ads_thank_you", PromptType.OK, true);
    }
	
	public override bool CanHandlePurchase(string id)
	{
		return id == PackageId;
	}
	
	private void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
	}

	private void OnDataReady ()
	{
		Initialize();
	}

	private void Initialize()
	{
		if(initialized)
			return;
		
		initialized = true;
	}
	
	private void RaiseRemoveAdsPurchased()
	{
        // The delegate is copied first so that the null check and the call see the same subscriber
        // list.
        EventHandler handler = RemoveAdsPurchased;
		if (handler != null)
			handler(this, EventArgs.Empty);
	}

}
