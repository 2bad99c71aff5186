/*
 * Tracks limited time offers the player has bought, one per sale type, persisted as a JSON list in
 * PlayerPrefs. A qualifying purchase of the current timed sale creates or replaces the entry for
 * its type. It then saves the list, announces LTOPurchased and resets the sales handler three
 * seconds later. Other methods look entries up by sale type to report activity, remaining time and
 * price, to extend them, or to buy an extension. Expired entries are dropped on both load and
 * save.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public class TimedSalesHandler : MonoSingletonSelfGenerating<TimedSalesHandler> {
	public const string LTOPurchased = "LTOPurchased"; //LTO is limited Time Offer

	private List<TimedSale> activeTimedSales;
	private static string timedSalesKey = "saved_time_sales";
	
	/// <summary>
	/// Only a timed current sale counts, and only when the purchase price is at least the sale's
	/// price point; the entry keeps the price actually paid.
	/// </summary>
	public void ProcessPurchase( ref PurchaseModel currentPurchase, ref NativePurchase nativePurchase){
		//check if sale is present timed sale
		if(SalesHandler.Instance.GetCurrentSale() == null || !SalesHandler.Instance.GetCurrentSale().IsTimedSale){
			return;
		}

		Sale sale = SalesHandler.Instance.GetCurrentSale();
		//check if the purchase reaches the sale's price
		if(sale.pricePoint > currentPurchase.SalePrice){
			return;
		}

		TimedSale timedSale = new TimedSale(sale);
		//set timedSale settings
		timedSale.durationInMinutes = ChooseDurationForSaleType(timedSale.saleType);
		timedSale.pricePoint = currentPurchase.SalePrice;

		//add or update active Timed Sales list
		bool found = false;
		for(int i = 0; i < activeTimedSales.Count; i++){
			if(activeTimedSales[i].saleType == timedSale.saleType){
				// If the old entry of the same type is still active, the new one runs for its
				// remaining minutes plus 180 instead of the default, so 40 minutes left gives 220.
				found = true;

				//if sale is still active, add it's remaining time
				if(activeTimedSales[i].LimitedTimeActive()){
					//add time
					timedSale.durationInMinutes = activeTimedSales[i].GetRemainingTimeInMinutes() + 180;
				}

				activeTimedSales[i] = timedSale;
			}
		}
		if(!found){
			// The first offer of this type is appended.
			activeTimedSales.Add(timedSale);
		}

		// SaveTimedSales doesn't flush, so PlayerPrefs.Save follows.
		SaveTimedSales();
		PlayerPrefs.Save();
        foreach (TimedSale ts in activeTimedSales)
            Debug.Log("sale " + ts.saleType + ", active = " + IsTimedSaleActive(ts.saleType));
		BroadcastLTOPurchased();
		//create new sale
		StartCoroutine(DelayedCreateNew());
	}
	
	/// <summary>
	/// Resets the sales handler after three seconds so a new sale can be created.
	/// </summary>
	System.Collections.IEnumerator DelayedCreateNew(){
		yield return new WaitForSeconds(3);
		SalesHandler.Instance.Reset();
	}
	
	/// <summary>
	/// Prices the extension at the stored price point but at least 4.99, so 2.99 gives 4.99 and
	/// 9.99 stays 9.99. With no entry for the type the price stays 0 and nothing is bought.
	/// Otherwise a timed sale at that price is forced and the credits package it points to is
	/// bought.
	/// </summary>
	public void PurchaseExtensionOfLTO(SaleType saleType){
		float price = 0;
		foreach(TimedSale tS in activeTimedSales){
			if(tS.saleType == saleType){
				price = Math.Max(4.99f, tS.pricePoint); //the extension should be the best price the player has for the type of lto
				break;
			}
		}
		//check
		if(price == 0){
			return;
		}
		//create sale of correct type
		SalesHandler.Instance.ForceTimedSaleWithPricePoint(saleType, price);
		pririto.storage.JsonDictionary package = PackagesManager.GetPackageByIndex("credits", SalesHandler.Instance.GetCurrentSale().packageIndex);
		
		App.Purchases.Purchase(package.getString("id", string.Empty));
	}
	
	/// <summary>
	/// Falls back to 4.99, with an error log, when the type has no entry.
	/// </summary>
	public float GetPricePointForLTO(SaleType saleType){
		foreach(TimedSale tS in activeTimedSales){
			if(tS.saleType == saleType){
				return tS.pricePoint;
			}
		}
		Debug.LogError("TimedSalesHandler.GetPricePoitnForLTO(). This should not happen, it means we looked for a LTO that doesn't exist. Investigate.");
		return 4.99f; //random if something goes wrong we should have catched it before.
	}
	
	/// <summary>
	/// Returns the first entry still running, in list order, or null.
	/// </summary>
	public TimedSale GetFirstActiveLTO(){
		foreach(TimedSale tS in activeTimedSales){
			if(tS.LimitedTimeActive()){
				return tS;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// A missing type reports zero time left.
	/// </summary>
	public TimeSpan GetRemainingTimeForLTO(SaleType saleType){
		foreach(TimedSale tS in activeTimedSales){
			if(tS.saleType == saleType){
				return tS.GetRemainingActiveTime();
			}
		}
		//not found!?
		return new TimeSpan(0,0,0);
	}
	
	/// <summary>
	/// The new duration is the remaining minutes plus the added hours: 30 left and 2 hours gives
	/// 150.
	/// </summary>
	public void ExtendLTO(int hours, SaleType saleType){
		foreach(TimedSale tS in activeTimedSales){
			if(tS.saleType == saleType){
				//set a new end time
				tS.durationInMinutes = tS.GetRemainingTimeInMinutes() + (hours*60);
				break;
			}
		}
		
		SaveTimedSales();
	}
	
	private void BroadcastLTOPurchased(){
		NotificationCenter.DefaultCenter.PostNotification(this, LTOPurchased);
	}
	
	/// <summary>
	/// True from player level 2 up.
	/// </summary>
	public bool IsFeatureEnabled{
		get{
			// level 2 and higher
			return App.Player.level > 1;
		}
	}
	
	public bool IsTimedSaleActive(SaleType saleType){
		// Loads lazily in case this runs before Awake.
		if(activeTimedSales == null){
			LoadPresentState();
		}
		
		foreach(TimedSale tS in activeTimedSales){
			if(tS.saleType == saleType){
				if(tS.LimitedTimeActive()){
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Kept across scene loads, and saved sales are restored at once.
	/// </summary>
	void Awake(){
		DontDestroyOnLoad(gameObject);
		//get prev saved sales
		LoadPresentState();
	}
	
	void LoadPresentState(){
		activeTimedSales = DecodeSavedActiveTimedSales();
	}
	
	/// <summary>
	/// Stored as a JSON array whose items are themselves encoded JSON strings, so each item is
	/// deserialized a second time; an absent key gives an empty list.
	/// </summary>
	List<TimedSale> DecodeSavedActiveTimedSales(){
		List<TimedSale> activeSales = new List<TimedSale>();
		if(!PlayerPrefs.HasKey(timedSalesKey)){
			return activeSales;
		}
		string encodedTimedSales = PlayerPrefs.GetString(timedSalesKey, "[]");
		List<object> decodedSales = Json.Deserialize(encodedTimedSales) as List<object>;
		foreach(object o in decodedSales){
			TimedSale timedSale = new TimedSale();
			timedSale.Decode(Json.Deserialize(o as string) as Dictionary<string,object>);
			
			//only add if sale is still active
			if(timedSale.LimitedTimeActive()){
				activeSales.Add(timedSale);
			}
		}
		return activeSales;
	}

	/// <summary>
	/// Minutes a new offer runs: 240 for the tournament sale, 60 for the other listed types, and 0
	/// for any other type.
	/// </summary>
	static int ChooseDurationForSaleType(SaleType saleType){
		switch(saleType){
			case SaleType.TimedSale2_Tournament:
				return 240; // 4 hrs
			case SaleType.TimedSale1_Jackpot:
			case SaleType.TimedSale3_DoubleUp:
			case SaleType.TimedSale4_Respin:
			case SaleType.TimedSale5_UnlockMachines:
				return 60;
		}
		return 0;
	}
	
	/// <summary>
	/// Writes only still-active entries, each encoded as a string inside a JSON array; callers
	/// flush PlayerPrefs.
	/// </summary>
	void SaveTimedSales(){
		//ought to only save active sales
		List<string> activeSales = new List<string>();
		foreach(TimedSale tS in activeTimedSales){
			if(tS.LimitedTimeActive()){
				activeSales.Add(tS.Encode());
			}
		}
		PlayerPrefs.SetString(timedSalesKey, Json.Serialize(activeSales));
	}
}
