/*
 * Drives weekly collects. On start, and whenever the app resumes after more than 300 seconds, it
 * checks in and asks SubscriptionHandler to collect with the server if a subscription exists. The
 * collecting flag allows one request at a time and is cleared by CollectAnswered or
 * AnimateCollectSubscription. It also starts store purchases and shows the collect banner.
 */
using UnityEngine;
using System.Collections;
using System;

public class SubscriptionsManager : MonoSingletonSelfGenerating<SubscriptionsManager> {
	
	#region private Fields
	
	[SerializeField]
	private SubscriptionBanner OnCollectBanner;
	
	private DateTime lastCheckIn;
	
	private bool collecting = false;
	
	private int secondsToSkip = 300;
	#endregion
	
	#region Override Methods
	
	private void Start()
	{
		//destroy itself if the feature is off
		if (!App.StoreConfig.SubscriptionsEnabled)
		{
			NGUITools.Destroy(gameObject);
			return;
		}
		
		CheckIn();
	}
	
	void OnApplicationPause (bool pauseStatus) 
	{
		// Only resumes count; pausing does nothing.
		if (pauseStatus) return;
		
		//if enough time has passed we do a Checkin and attempt to collect our sub
		if ((DateTime.UtcNow - lastCheckIn).TotalSeconds > secondsToSkip)
		{
			CheckIn();
		}
	}
	
	#endregion
	
	#region Public Methods
	
	public void PurchaseSubscription()
	{
		StartCoroutine(Purchase());
	}

	/// <summary>
	/// The server answered a collect: a later check-in may collect again.
	/// </summary>
	public void CollectAnswered()
	{
		collecting = false;
	}

	#endregion
	
	#region Helper Methods
	private void CheckIn()
	{
		lastCheckIn = DateTime.UtcNow;
		
		//When we check in, we check if there's a subscription and we attempt to collect it
		if (SubscriptionHandler.Instance.CurrentSubscription != null)
		{
			DoCollect();
		}
	}
	
	private void DoCollect()
	{
	
		// A request is already pending, and its answer will clear the flag.
		if (collecting)	return;
		
		collecting = true;
		
		Debug.Log("SubscriptionsManager. Attempting to Collect, since enough time has passed.");
		SubscriptionHandler.Instance.CollectWithServer();
	}
	
	private IEnumerator Purchase()
	{
		// Waits until the end of the current frame before opening the store purchase.
		yield return new WaitForEndOfFrame();
		App.Purchases.Purchase(App.StoreConfig.subscription);
	}
	
	#endregion
	
	#region JungleAndPublicStuff
	
	/// <summary>
	/// The quantity is set before the banner is activated, because the banner builds its text on
	/// enable. It also resets the check-in time and, a second later, asks for the player stats to
	/// refresh.
	/// </summary>
	public void AnimateCollectSubscription(decimal amountToCollect = 1000)
	{
		if (OnCollectBanner)
		{
			OnCollectBanner.SetQuantity(amountToCollect);
			NGUITools.SetActive( OnCollectBanner.gameObject, true);
		}
		else
		{
			Debug.LogError("SubscriptionManager. No banner to show!");
		}
		collecting = false;
		lastCheckIn = DateTime.UtcNow;
		
		StartCoroutine( DisplayCoinsCollected() );
	}
	
	private IEnumerator DisplayCoinsCollected(){
		yield return new WaitForSeconds( 1f );
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");//UPDATE Stats to inGame
	}
	
	#endregion
}
