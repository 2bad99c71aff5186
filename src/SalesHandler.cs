/*
 * Picks, stores and describes discounted credit sales for the player, based on their purchase
 * record in App.Player. GetCurrentSale returns the cached sale while it is valid. Otherwise
 * CreateNewSale runs the flow for the player's buyer profile; a flow whose PlayerPrefs flag is set
 * returns null, and a weighted random roll is used instead. The chosen sale then gets its credit
 * amount and expiry and is saved. PlayerPrefs holds the shared state: the current sale as JSON,
 * the last flow step, a history of offered types and one flag per flow. The static lookups turn a
 * SaleType into credits, price, texts and a store purchase id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MiniJSON;
using UnityEngine;


public class SalesHandler : DefaultHandler{

    /// <summary>
    /// Holds the number of the last sale a flow offered; GetPreviousSale reads it so the next flow
    /// call can step one past it.
    /// </summary>
    private const string savedSaleKey = "player_prev_sale";
    /// <summary>
    /// JSON of the current sale, written by SaveCurrentSale and read back by ParseCurrentSale when
    /// the component is constructed.
    /// </summary>
    private const string saleKey = "player_current_sale";
    /// <summary>
    /// JSON array of every sale type number saved so far; RecentSale checks it so random rolls
    /// avoid repeating types.
    /// </summary>
    private const string saleHistoryKey = "player_sales_history";
    /// <summary>
    /// The five flow flags below are only tested with HasKey, so the mere presence of a key marks
    /// that flow exhausted and the stored value does not matter.
    /// </summary>
    private const string exhaustedNonBuyerFlowKey = "enbf";
    private const string exhaustedWhaleFlowKey = "ewf";
    private const string exhaustedSinglePurchaserFlow = "espf";
    private const string exhaustedReturnPurchaserSamePurchasesFlow = "erpspf";
    private const string exhaustedReturnPurchaserDifferentPurchasesFlow = "erpdpf";

    /// <summary>
    /// Must stay in ascending order: ChoosePriceForTimedSale stops at the first price above the
    /// limit, and packageIndex is an index into this array.
    /// </summary>
    private static float[] pricePoints = new float[]{1.99F, 4.99F, 9.99F, 19.99F, 49.99F, 99.99F}; 

    /// <summary>
    /// Static cache of the history, shared by every instance; RecentSale reloads it from
    /// PlayerPrefs only while it is empty.
    /// </summary>
    private static List<object> salesHistory = new List<object>();
    /// <summary>
    /// Once the history holds more than this many entries, RecentSale replaces the cached list with
    /// a single entry of 1.
    /// </summary>
    private static int MaxSavedSales = 16;
    /// <summary>
    /// Every allowed sale type is added to the weights with this same value in InitializeWeights.
    /// </summary>
    private static int defaultChance = 10;

    /// <summary>
    /// Built in Awake from the sale types the current game allows; CreateNewRandomSale draws from
    /// it.
    /// </summary>
    private RandomSet weights;
    	
	private static SalesHandler _instance;
    /// <summary>
    /// The field initializer loads the saved sale. With no saved key, ParseCurrentSale returns a
    /// sale whose expiry lies two days in the past.
    /// </summary>
    private Sale currentSale = ParseCurrentSale();
    private static bool _initialized = false;

    /// <summary>
    /// Minutes until a new sale expires, used both when sales are forced and when they are
    /// generated.
    /// </summary>
    private int GetExpirationTime(){
        return hackedTime ? 1 : 15;
    }

    /// <summary>
    /// When true, new sales expire after 1 minute instead of 15.
    /// </summary>
    public bool hackedTime{
        set;
        get;
    }
    /// <summary>
    /// When true, CreateNewSale discards the flow's pick and uses CreateHackedSale, which steps
    /// through the allowed types in order.
    /// </summary>
    public bool hackedProgression{
        set;
        get;
    }
    /// <summary>
    /// Last sale type number produced by CreateHackedSale; each call moves it forward by one
    /// allowed type.
    /// </summary>
    public int hackedSale{
        set;
        get;
    }

    /// <summary>
    /// Drops the current sale and immediately builds and saves a new one.
    /// </summary>
    public void Reset() {
        CleanAndReset();
    }

    /// <summary>
    /// Cycles through the allowed type numbers. For example, with allowed types 1–20, 21, 23 and
    /// 24, maxi is 25. A value of 21 becomes 22, is not allowed, and moves on to 23. A value of 24
    /// becomes 25, wraps to 0 and is clamped to 1. The loop always ends because the largest allowed
    /// number is itself in the list.
    /// </summary>
    private Sale CreateHackedSale(){
        hackedSale++;
        // Set one past the largest allowed number, so the modulo wraps back only after that number
        // has been offered.
        int maxi = Enumerable.Max(GetAllowedSalesForCurrentGame()) + 1;

        hackedSale = hackedSale % maxi;
        // Turns a wrapped value of 0 into 1, the first type.
        hackedSale = Mathf.Clamp(hackedSale, 1, maxi);
        while(!Enumerable.Contains(GetAllowedSalesForCurrentGame(), hackedSale)){
            hackedSale = (++hackedSale % maxi);
        }
    	Sale returnValue = new Sale();
    	returnValue.saleType = (SaleType) hackedSale;

        // Timed sales also need a price point and a package index.
        if(returnValue.IsTimedSale){
            SetupTimedSale(ref returnValue);
        }
    	return returnValue;
    }

    /// <summary>
    /// Needs a current sale, normally obtained through GetCurrentSale, because it reads currentSale
    /// directly. The decimal amount is cast to int, so any fraction from the 1.3 or 1.5 multipliers
    /// is dropped; for example, 1301.3 becomes 1301 credits. Clean runs last, so the next
    /// GetCurrentSale builds a fresh sale.
    /// </summary>
    public void ProcessPurchase(ref PurchaseModel purchase) {
        RewardPlayer(Consumable.credits, (int)currentSale.amount);
        purchase.AddReward(App.Rewards.CREDITS, (int)this.currentSale.amount);
        // The recorded price comes from the fixed per-type table, not from the sale's pricePoint.
        purchase.SalePrice = GetPriceBySaleType(currentSale.saleType);
        Clean();
    }

    /// <summary>
    /// Returns null for players below level 2. Otherwise it returns the cached sale while it is
    /// valid; when it is not, it generates a new sale, saves it and returns it.
    /// </summary>
    public Sale GetCurrentSale() {
        if(!Enabled) {
            return null;
        }

        // Holds a sale loaded from PlayerPrefs as well as one created in this session.
        if(currentSale != null && currentSale.Valid) {
            return currentSale;
        } else {
            currentSale = null;
            CreateNewSale();
            return currentSale;        
        }
    }

    /// <summary>
    /// Called through the NotificationCenter observer added in Awake. Removing the non-buyer flag
    /// lets the non-buyer flow run again. The saved previous-sale value is kept, so the rebuilt
    /// sale continues from it.
    /// </summary>
    public void OnBonusCollected() {
        if(NonBuyer && ExhaustedNonBuyerFlow) {
            PlayerPrefs.DeleteKey(exhaustedNonBuyerFlowKey);
            CleanAndReset();
        }
    }

    /// <summary>
    /// Replaces the current sale with the given type at a caller-chosen price. packageIndex becomes
    /// -1 when that price is not one of pricePoints.
    /// </summary>
    public void ForceTimedSaleWithPricePoint(SaleType saleType, float pricePoint){
        CleanAndCreateNew(saleType);
        currentSale.pricePoint = pricePoint;
        currentSale.packageIndex = Array.IndexOf(pricePoints, currentSale.pricePoint);
        PersistCurrent();
    }
    
    /// <summary>
    /// Replaces the current sale with the given type. Timed types get a price chosen from the
    /// player's last purchase, and the result is written to PlayerPrefs.
    /// </summary>
    public void ForceSpecificSale(SaleType saleType){
        CleanAndCreateNew(saleType);
        if(currentSale.IsTimedSale){
            SetupTimedSale(ref currentSale);
        }
        PersistCurrent();
    }

    /// <summary>
    /// Builds the sale in memory only; both callers call PersistCurrent afterwards. The
    /// type-specific setup is left to the callers.
    /// </summary>
    private void CleanAndCreateNew(SaleType saleType){
        Clean();
        currentSale = new Sale();
        currentSale.saleType = saleType;
        currentSale.amount = GetAmountBySaleType(currentSale.saleType);
        currentSale.expirationTime = DateTime.UtcNow.AddMinutes(GetExpirationTime());
    }

    /// <summary>
    /// SaveCurrentSale only stages the PlayerPrefs values; PlayerPrefs.Save writes them to disk.
    /// </summary>
    private void PersistCurrent(){
        SaveCurrentSale();
        PlayerPrefs.Save();
    }


    /// <summary>
    /// The profile flags are read once and tried in a fixed order: non-buyer, then whale, then
    /// single purchaser, then return purchaser with same or different purchases. For example, a
    /// player with TotalPurchase 25 and NumPurchase 1 gets the single-purchaser flow. Whatever the
    /// source, amount and expiry are filled in afterwards and the sale is appended to the history.
    /// </summary>
    private void CreateNewSale() {
        
        bool isNonBuyer = NonBuyer;
        bool isWhale = Whale;
        bool isReturnPurchaser = ReturnPurchaser;
        bool isSamePurchaser = SamePurchases;
        
        if(isNonBuyer) {
            currentSale = CreateSaleForNonBuyer();
        } else if(isWhale) {
            currentSale = CreateSaleForWhale();
        } else if(!isReturnPurchaser) {
            currentSale = CreateSaleForSinglePurchaser();
        } else if(isReturnPurchaser && isSamePurchaser) {
            currentSale = CreateSaleForSamePurchasesPurchaser();
        } else if(isReturnPurchaser && !isSamePurchaser) {
            currentSale = CreateSaleForDifferentPurchasesPurchaser();
        }

        // A flow returns null once its flag is set, and this falls back to a random sale.
        if(currentSale == null) {
            currentSale = CreateNewRandomSale();
        }

        if(hackedProgression){
            currentSale = CreateHackedSale();
        }

        // Set after every path, so random and hacked sales get an amount too.
        currentSale.amount = GetAmountBySaleType(currentSale.saleType);
        currentSale.expirationTime = DateTime.UtcNow.AddMinutes(GetExpirationTime());
        SaveCurrentSale();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rerolls up to nine more times while the roll is already in the history, then clamps it into
    /// one of three bands with a floor taken from the player's largest purchase. For example, if
    /// MaxItemPurchased contains 2 as its first number and the roll is 4, the floor is 5 and
    /// Clamp(4, 5, 9) gives 5. Rolls of 21 or more are timed sales and are kept unchanged.
    /// </summary>
    private Sale CreateNewRandomSale() {
        Sale returnValue = new Sale();
        int roll = weights.roll(false);
        for(int maxAttempts = 10, attempt = 1; RecentSale(roll) && attempt < maxAttempts; attempt++){
            roll = weights.roll(false);
        }
        // Takes only the first run of digits in the string; with no digits the base is 1.
        string digits = Regex.Match(App.Player.MaxItemPurchased, @"\d+").Value;
        int newLargestValue = digits.Length>0? int.Parse(digits) : 1;
        int rolled = 0;
        // The band bounds 9, 15 and 20 are the top type numbers of the three bands. Each band adds
        // its own offset to the floor before clamping.
        if(roll < 9){
            newLargestValue += 3;
            rolled = Mathf.Clamp(roll, newLargestValue, 9);
        }else if(roll < 15){
            newLargestValue += 8;
            rolled = Mathf.Clamp(roll, newLargestValue,  15);
        }else if(roll < 21){
            newLargestValue += 14;
            rolled = Mathf.Clamp(roll, newLargestValue, 20);
        }else{
            // Timed sale numbers are used as rolled, with a price point attached.
            rolled = roll;
            SetupTimedSale(ref returnValue);
        }
       returnValue.saleType = (SaleType)rolled;
       return returnValue;
    }

    /// <summary>
    /// Sets the timed sale's price and the matching index into pricePoints.
    /// </summary>
    private void SetupTimedSale(ref Sale sale){
        sale.pricePoint = ChoosePriceForTimedSale();
        sale.packageIndex = Array.IndexOf(pricePoints, sale.pricePoint);
    }

    /// <summary>
    /// Builds the list of price points not above the last purchase price, then adds the highest of
    /// them a second time. For example, with a last price of 12 the list is 1.99, 4.99, 9.99 and
    /// 9.99. Math.Max then raises 1.99 to 4.99, so 4.99 and 9.99 each come out half the time. With
    /// no qualifying price, such as a last price of 0, the result is 4.99.
    /// </summary>
    private static float ChoosePriceForTimedSale() {
        float maxPricePoint = App.Player.LastPurchasePrice;

        List<float> pricesToUse = new List<float>();
        
        int i = 0;
        for(i=0; i<pricePoints.Length; ++i){
            if(pricePoints[i] <= maxPricePoint) {
                pricesToUse.Add(pricePoints[i]);
            } else {
                break;
            }
        }
        if(pricesToUse.Count < 1) {
            return 4.99F;
        }
        // i is the index of the first price above the limit, or the array length if none is above
        // it, so i - 1 is always the highest qualifying price.
        pricesToUse.Add(pricePoints[i - 1]);
        // The int overload of Random.Range excludes its upper bound, so every list entry is a
        // possible pick.
        int pricesPos = UnityEngine.Random.Range(0, pricesToUse.Count);
        
        float chosenPrice = Math.Max(pricesToUse[pricesPos], 4.99F);
        return chosenPrice;
    }

    /// <summary>
    /// Compares with Convert.ToInt32 because the list mixes boxed numbers parsed by MiniJSON with
    /// the ints that SaveCurrentSale adds.
    /// </summary>
    private static bool RecentSale(int saleType){
        if(salesHistory.Count == 0)
            salesHistory = (Json.Deserialize(PlayerPrefs.GetString(saleHistoryKey, "[]")) as List<object>);
        // The trimmed list exists only in the cache until the next SaveCurrentSale writes the
        // history back.
        if(salesHistory.Count > MaxSavedSales)
        {
           salesHistory = new List<object>(){1};
        }
        foreach(object item in salesHistory)
        {
           if(Convert.ToInt32(item) == saleType)
           {
              return true;
           }
        }
        return false;
    }

    /// <summary>
    /// Steps through first-time sales 1 to 3. With no saved value and a MaxItemPurchased of a
    /// single space, the previous value is 0, so the first sale is 1; a saved 1 gives 2. The step
    /// is staged in PlayerPrefs, and CreateNewSale flushes it.
    /// </summary>
    private Sale CreateSaleForNonBuyer() {
        if(ExhaustedNonBuyerFlow) {
            return null;
        }

        Sale returnValue = new Sale();
        int savedSale = GetPreviousSale();
        savedSale++;
        // The clamp keeps repeating the last step once 3 has been reached.
        int nextSale = Mathf.Clamp(savedSale, 1, 3);
        returnValue.saleType = (SaleType)nextSale;

        if(returnValue.saleType == SaleType.First_Time_Sale3) {
            PlayerPrefs.SetInt(exhaustedNonBuyerFlowKey, 1);
        }
        PlayerPrefs.SetInt(savedSaleKey, nextSale);
        return returnValue;
    }

    /// <summary>
    /// Offered once: the flag is set with this first offer, so later calls fall back to random
    /// sales.
    /// </summary>
    private Sale CreateSaleForWhale() {
        if(ExhaustedWhaleFlow) {
            return null;
        }
        Sale returnValue = new Sale();
        returnValue.saleType = SaleType.VIP_Buyer_Sale1;
        PlayerPrefs.SetInt(exhaustedWhaleFlowKey, 1);
        return returnValue;
    }

    /// <summary>
    /// A previous value outside 5..8 is shifted by 3 before stepping, so 0 becomes 4; a previous 5
    /// becomes 6. Reaching Buyer_Sale5 marks the flow exhausted.
    /// </summary>
    private Sale CreateSaleForSinglePurchaser() {
        if(ExhaustedSinglePurchaserFlow) {
            return null;
        }
        int savedSale = GetPreviousSale();
        if(!SaleInRange(savedSale, 4, 8)) {
            savedSale += 3;
        }
        savedSale++;
        int nextSale = Mathf.Clamp(savedSale, 4, 8);
        Sale returnValue = new Sale();
        returnValue.saleType = (SaleType)nextSale;

        if(returnValue.saleType == SaleType.Buyer_Sale5) {
            PlayerPrefs.SetInt(exhaustedSinglePurchaserFlow, 1);
        }
        PlayerPrefs.SetInt(savedSaleKey, nextSale);
        return returnValue;
    }

    /// <summary>
    /// Works like the single-purchaser flow over 9..14 with a shift of 8, so a previous value of 0
    /// gives 9 and 10 gives 11.
    /// </summary>
    private Sale CreateSaleForSamePurchasesPurchaser() {
        if(ExhaustedReturnPurchaserSamePurchasesFlow) {
            return null;
        }
        int savedSale = GetPreviousSale();
        if(!SaleInRange(savedSale, 9, 14)) {
            savedSale += 8;
        }
        savedSale++;
        int nextSale = Mathf.Clamp(savedSale, 9, 14);
        Sale returnValue = new Sale();
        returnValue.saleType = (SaleType)nextSale;

        if(returnValue.saleType == SaleType.Buyer_Same_Sale6) {
            PlayerPrefs.SetInt(exhaustedReturnPurchaserSamePurchasesFlow, 1);
        }
        PlayerPrefs.SetInt(savedSaleKey, nextSale);
        return returnValue;
    }

    /// <summary>
    /// Works like the single-purchaser flow over 15..19 with a shift of 14, so a previous value of
    /// 0 gives 15 and 16 gives 17.
    /// </summary>
    private Sale CreateSaleForDifferentPurchasesPurchaser() {
        if(ExhaustedReturnPurchaserDifferentPurchasesFlow) {
            return null;
        }
        int savedSale = GetPreviousSale();
        if(!SaleInRange(savedSale, 15, 19)) {
            savedSale += 14;
        }
        savedSale++;
        int nextSale = Mathf.Clamp(savedSale, 15, 19);
        Sale returnValue = new Sale();
        returnValue.saleType = (SaleType)nextSale;

        if(returnValue.saleType == SaleType.Buyer_Different_Sale5) {
            PlayerPrefs.SetInt(exhaustedReturnPurchaserDifferentPurchasesFlow, 1);
        }
        PlayerPrefs.SetInt(savedSaleKey, nextSale);
        return returnValue;
    }


    /// <summary>
    /// The lower bound is exclusive and the upper bound inclusive: for (4, 8), 4 is false and 8 is
    /// true.
    /// </summary>
    private bool SaleInRange(int index, int lower, int upper) {
        if(index > lower && index <= upper) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static because it runs from the currentSale field initializer, before any instance code.
    /// </summary>
    private static Sale ParseCurrentSale() {
        if(PlayerPrefs.HasKey(saleKey)) {
            Dictionary<string, object> dic = Json.Deserialize(PlayerPrefs.GetString(saleKey, "{}")) as Dictionary<string, object>;
            Sale returnValue = new Sale();
            returnValue.Decode(dic);
            return returnValue;
        } else {
            return new Sale(){expirationTime = DateTime.UtcNow.AddDays(-2)};
        }
    }

    /// <summary>
    /// Called again for the same sale, it adds a duplicate history entry. It does not flush
    /// PlayerPrefs; its callers in this class follow it with PlayerPrefs.Save. currentSale must be
    /// set.
    /// </summary>
    public void SaveCurrentSale() {
        PlayerPrefs.SetString(saleKey, currentSale.Encode());
		salesHistory.Add((int)this.currentSale.saleType);
		PlayerPrefs.SetString(saleHistoryKey, Json.Serialize(salesHistory));
    }

    /// <summary>
    /// Without a saved step, it derives one from the last character of MaxItemPurchased minus one;
    /// a last character of 3 gives 2. int.Parse throws if that character is not a digit. A value of
    /// exactly one space yields 0.
    /// </summary>
    private static int GetPreviousSale() {
        int savedSale = 0;
        if(PlayerPrefs.HasKey(savedSaleKey)) {
            savedSale = PlayerPrefs.GetInt(savedSaleKey);
        } else {
            if(App.Player.MaxItemPurchased != " ") {
                savedSale = int.Parse(App.Player.MaxItemPurchased.Substring(App.Player.MaxItemPurchased.Length - 1, 1));
                savedSale--;
            }
        }
        return savedSale;
    }

    private void CleanAndReset() {
        Clean();
        CreateNewSale();
    }

    /// <summary>
    /// Clears only the in-memory sale; the saved JSON stays in PlayerPrefs until the next save
    /// overwrites it.
    /// </summary>
    private void Clean() {
        this.currentSale = null;
    }

    #region Flows

    public static bool ExhaustedNonBuyerFlow {
        get {
            return PlayerPrefs.HasKey(exhaustedNonBuyerFlowKey);
        }
    }

    public static bool ExhaustedWhaleFlow {
        get {
            return PlayerPrefs.HasKey(exhaustedWhaleFlowKey);
        }
    }

    public static bool ExhaustedSinglePurchaserFlow {
        get {
            return PlayerPrefs.HasKey(exhaustedSinglePurchaserFlow);
        }
    }

    public static bool ExhaustedReturnPurchaserSamePurchasesFlow {
        get {
            return PlayerPrefs.HasKey(exhaustedReturnPurchaserSamePurchasesFlow);
        }
    }

    public static bool ExhaustedReturnPurchaserDifferentPurchasesFlow {
        get {
            return PlayerPrefs.HasKey(exhaustedReturnPurchaserDifferentPurchasesFlow);
        }
    }

    #endregion

    #region Methods to use others statics

    /// <summary>
    /// Sales are offered only from player level 2 upward.
    /// </summary>
    public static bool Enabled {
        get {
            if(App.Player.level < 2) {
                return false;
            }
            return true;
        }
    }

    public static bool NonBuyer {
        get {
            return App.Player.TotalPurchase <= 0;
        }
    }

    /// <summary>
    /// Checked after NonBuyer in CreateNewSale, so it only matters for players who have bought
    /// something.
    /// </summary>
    public static bool Whale {
        get {
            return App.Player.TotalPurchase >= 99;
        }
    }

    /// <summary>
    /// True only from the second purchase on; a single purchase counts as a single purchaser.
    /// </summary>
    public static bool ReturnPurchaser {
        get {
            return App.Player.NumPurchase > 1;
        }
    }

    public static float MaximumPurchase {
        get {
            return App.Player.LastPurchasePrice;
        }
    }

    public static bool SamePurchases {
        get {
            return App.Player.SamePurchases;
        }
    }

    #endregion

    #region Sale desc

    #region Amounts

    /// <summary>
    /// Credits come from the credit package at the given index. Same-purchase sales multiply by 1.3
    /// and different-purchase sales by 1.5; if package 2 holds 5000 credits, Buyer_Same_Sale3 gives
    /// 6500. Timed and other unlisted types fall to the default, the package at index 1.
    /// </summary>
    public static decimal GetAmountBySaleType(SaleType saleType) {
        switch(saleType) {
            case SaleType.First_Time_Sale1:
                return GetQuantity(2);
            case SaleType.First_Time_Sale2:
                return GetQuantity(3);
            case SaleType.First_Time_Sale3:
                return GetQuantity(4);
            case SaleType.Buyer_Sale1:
                return GetQuantity(1);
            case SaleType.Buyer_Sale2:
                return GetQuantity(2);
            case SaleType.Buyer_Sale3:
                return GetQuantity(3);
            case SaleType.Buyer_Sale4:
                return GetQuantity(4);
            case SaleType.Buyer_Sale5:
                return GetQuantity(5);
            case SaleType.Buyer_Same_Sale1:
                return GetQuantity(0) * 1.3M;
            case SaleType.Buyer_Same_Sale2:
                return GetQuantity(1) * 1.3M;
            case SaleType.Buyer_Same_Sale3:
                return GetQuantity(2) * 1.3M;
            case SaleType.Buyer_Same_Sale4:
                return GetQuantity(3) * 1.3M;
            case SaleType.Buyer_Same_Sale5:
                return GetQuantity(4) * 1.3M;
            case SaleType.Buyer_Same_Sale6:
                return GetQuantity(5) * 1.3M;
            case SaleType.Buyer_Different_Sale1:
                return GetQuantity(1) * 1.5M;
            case SaleType.Buyer_Different_Sale2:
                return GetQuantity(2) * 1.5M;
            case SaleType.Buyer_Different_Sale3:
                return GetQuantity(3) * 1.5M;
            case SaleType.Buyer_Different_Sale4:
                return GetQuantity(4) * 1.5M;
            case SaleType.Buyer_Different_Sale5:
                return GetQuantity(5) * 1.5M;
            case SaleType.VIP_Buyer_Sale1:
                return GetQuantity(1, saleType);
            default:
                return GetQuantity(1);
        }
    }

    #endregion

    #region Prices

    /// <summary>
    /// Timed and unlisted types fall to the default of 19.99, which ProcessPurchase records
    /// whatever pricePoint holds.
    /// </summary>
    public static float GetPriceBySaleType(SaleType saleType) {
        switch(saleType) {
            case SaleType.First_Time_Sale1:
                return 1.99F;
            case SaleType.First_Time_Sale2:
                return 4.99F;
            case SaleType.First_Time_Sale3:
                return 9.99F;
            case SaleType.Buyer_Sale1:
                return 1.99F;
            case SaleType.Buyer_Sale2:
                return 4.99F;
            case SaleType.Buyer_Sale3:
                return 9.99F;
            case SaleType.Buyer_Sale4:
                return 19.99F;
            case SaleType.Buyer_Sale5:
                return 49.99F;
            case SaleType.Buyer_Same_Sale1:
                return 1.99F;
            case SaleType.Buyer_Same_Sale2:
                return 4.99F;
            case SaleType.Buyer_Same_Sale3:
                return 9.99F;
            case SaleType.Buyer_Same_Sale4:
                return 19.99F;
            case SaleType.Buyer_Same_Sale5:
                return 49.99F;
            case SaleType.Buyer_Same_Sale6:
                return 99.99F;
            case SaleType.Buyer_Different_Sale1:
                return 4.99F;
            case SaleType.Buyer_Different_Sale2:
                return 9.99F;
            case SaleType.Buyer_Different_Sale3:
                return 19.99F;
            case SaleType.Buyer_Different_Sale4:
                return 49.99F;
            case SaleType.Buyer_Different_Sale5:
                return 99.99F;
            case SaleType.VIP_Buyer_Sale1:
                return 99.99F;
            default:
                return 19.99F;
        }
    }

    #endregion

    #region Quantity

    /// <summary>
    /// Uses the same arithmetic as GetAmountBySaleType. The "##,##0" format adds group separators
    /// and rounds away any fraction, so 6500 becomes "6,500" in a culture that uses commas.
    /// First-time sales are also inserted into a localized template.
    /// </summary>
    public static string GetQuantityBySale(SaleType saleType) {
        switch(saleType) {
            case SaleType.First_Time_Sale1:
                return string.Format(Localization.Localize("get_with_color_lower"), GetQuantity(2).ToString("##,##0"));
            case SaleType.First_Time_Sale2:
                return string.Format(Localization.Localize("get_with_color_lower"), GetQuantity(3).ToString("##,##0"));
            case SaleType.First_Time_Sale3:
                return string.Format(Localization.Localize("get_with_color_lower"), GetQuantity(4).ToString("##,##0"));
            case SaleType.Buyer_Sale1:
                return GetQuantity(1).ToString("##,##0");
            case SaleType.Buyer_Sale2:
                return GetQuantity(2).ToString("##,##0");
            case SaleType.Buyer_Sale3:
                return GetQuantity(3).ToString("##,##0");
            case SaleType.Buyer_Sale4:
                return GetQuantity(4).ToString("##,##0");
            case SaleType.Buyer_Sale5:
                return GetQuantity(5).ToString("##,##0");
            case SaleType.Buyer_Same_Sale1:
                return (GetQuantity(0) * 1.3M).ToString("##,##0");
            case SaleType.Buyer_Same_Sale2:
                return (GetQuantity(1) * 1.3M).ToString("##,##0");
            case SaleType.Buyer_Same_Sale3:
                return (GetQuantity(2) * 1.3M).ToString("##,##0");
            case SaleType.Buyer_Same_Sale4:
                return (GetQuantity(3) * 1.3M).ToString("##,##0");
            case SaleType.Buyer_Same_Sale5:
                return (GetQuantity(4) * 1.3M).ToString("##,##0");
            case SaleType.Buyer_Same_Sale6:
                return (GetQuantity(5) * 1.3M).ToString("##,##0");
            case SaleType.Buyer_Different_Sale1:
                return (GetQuantity(1) * 1.5M).ToString("##,##0");
            case SaleType.Buyer_Different_Sale2:
                return (GetQuantity(2) * 1.5M).ToString("##,##0");
            case SaleType.Buyer_Different_Sale3:
                return (GetQuantity(3) * 1.5M).ToString("##,##0");
            case SaleType.Buyer_Different_Sale4:
                return (GetQuantity(4) * 1.5M).ToString("##,##0");
            case SaleType.Buyer_Different_Sale5:
                return (GetQuantity(5) * 1.5M).ToString("##,##0");
            case SaleType.VIP_Buyer_Sale1:
                return GetQuantity(1, saleType).ToString("##,##0");
            default:
                return "Default description for sale, should not happen!";
        }
    }

    #endregion

    #region Description

    /// <summary>
    /// The price inserted here comes from GetPriceBySaleType, so these texts follow that table; the
    /// VIP text is fixed.
    /// </summary>
    public static string GetDescriptionBySaleType(SaleType saleType) {
        switch(saleType) {
            case SaleType.First_Time_Sale1:
            case SaleType.First_Time_Sale2:
            case SaleType.First_Time_Sale3:
                return string.Format(Localization.Localize("for_with_color_lower", "for [cc0051]${0}![-]"), GetPriceBySaleType(saleType));
            case SaleType.Buyer_Sale1:
            case SaleType.Buyer_Sale2:
            case SaleType.Buyer_Sale3:
            case SaleType.Buyer_Sale4:
            case SaleType.Buyer_Sale5:
                return string.Format(Localization.Localize("for_only_no_color_lower", "for only ${0}!"), GetPriceBySaleType(saleType));
            case SaleType.Buyer_Same_Sale1:
            case SaleType.Buyer_Same_Sale2:
            case SaleType.Buyer_Same_Sale3:
            case SaleType.Buyer_Same_Sale4:
            case SaleType.Buyer_Same_Sale5:
            case SaleType.Buyer_Same_Sale6:
                return string.Format(Localization.Localize("for_only_with_color_lower", "for only ${0}!"), GetPriceBySaleType(saleType));
            case SaleType.Buyer_Different_Sale1:
            case SaleType.Buyer_Different_Sale2:
            case SaleType.Buyer_Different_Sale3:
            case SaleType.Buyer_Different_Sale4:
            case SaleType.Buyer_Different_Sale5:
                return string.Format(Localization.Localize("for_just_with_color_lower", "[923398]for just[-] ${0}!"), GetPriceBySaleType(saleType));
            case SaleType.VIP_Buyer_Sale1:
                return "for only $99.99!";
            default:
                return "Default description for sale, should not happen!";
        }
    }

    #endregion

    #region Regular value

    /// <summary>
    /// First-time and buyer sales show a fixed reference price next to a localized word. Same- and
    /// different-purchase sales show a localized text only.
    /// </summary>
    public static string GetRegularPriceBySale(SaleType saleType) {
        switch(saleType) {
            case SaleType.First_Time_Sale1:
                return string.Format("$9.99\n" + Localization.Localize("value_lower") + "!");
            case SaleType.First_Time_Sale2:
                return string.Format("$19.99\n" + Localization.Localize("value_lower") + "!");
            case SaleType.First_Time_Sale3:
                return string.Format("$49.99\n" + Localization.Localize("value_lower") + "!");
            case SaleType.Buyer_Sale1:
                return string.Format(Localization.Localize("normally_lower") + "\n$4.99");
            case SaleType.Buyer_Sale2:
                return string.Format(Localization.Localize("normally_lower") + "\n$9.99");
            case SaleType.Buyer_Sale3:
                return string.Format(Localization.Localize("normally_lower") + "\n$19.99");
            case SaleType.Buyer_Sale4:
                return string.Format(Localization.Localize("normally_lower") + "\n$49.99");
            case SaleType.Buyer_Sale5:
                return string.Format(Localization.Localize("normally_lower") + "\n$99.99");
            case SaleType.Buyer_Same_Sale1:
            case SaleType.Buyer_Same_Sale2:
            case SaleType.Buyer_Same_Sale3:
            case SaleType.Buyer_Same_Sale4:
            case SaleType.Buyer_Same_Sale5:
            case SaleType.Buyer_Same_Sale6:
                return string.Format(Localization.Localize("samesale_discount"));
            case SaleType.Buyer_Different_Sale1:
            case SaleType.Buyer_Different_Sale2:
            case SaleType.Buyer_Different_Sale3:
            case SaleType.Buyer_Different_Sale4:
            case SaleType.Buyer_Different_Sale5:
                return string.Format(Localization.Localize("diffsale_discount"));
            case SaleType.VIP_Buyer_Sale1:
                return Localization.Localize("best_value");
            default:
                return "Not implemented";
        }
    }

    #endregion

    #region PRIVATE_METHODS

    /// <summary>
    /// Total credits of the credit package at that index, as reported by PackagesManager.
    /// </summary>
    private static int GetQuantity(int index) {
        return PackagesManager.GetTotalAmountByPackage(PackagesManager.GetPackageByIndex(App.Rewards.CREDITS, index), App.Rewards.CREDITS);
    }

    /// <summary>
    /// Only the VIP sale ignores the index and uses PackagesManager.GetAMillionCredits.
    /// </summary>
    private static int GetQuantity(int index, SaleType saleType) {
        if(saleType == SaleType.VIP_Buyer_Sale1) {
            return PackagesManager.GetAMillionCredits();
        } else {
            return GetQuantity(index);
        }
    }

    #endregion

    #endregion

    #region Sales title

    public static string GetTitleBySaleType(SaleType saleType) {
        switch(saleType) {
            case SaleType.First_Time_Sale1:
            case SaleType.First_Time_Sale2:
            case SaleType.First_Time_Sale3:
                return Localization.Localize("firstime_package", "You'll Always Remember\nYour First... Purchase");
            case SaleType.Buyer_Sale1:
            case SaleType.Buyer_Sale2:
            case SaleType.Buyer_Sale3:
            case SaleType.Buyer_Sale4:
            case SaleType.Buyer_Sale5:
                return Localization.Localize("vip_package", "VIP Deal for VIP Members");
            case SaleType.Buyer_Same_Sale1:
            case SaleType.Buyer_Same_Sale2:
            case SaleType.Buyer_Same_Sale3:
            case SaleType.Buyer_Same_Sale4:
            case SaleType.Buyer_Same_Sale5:
            case SaleType.Buyer_Same_Sale6:
                return Localization.Localize("your_favorite_package", "Your Favorite\nPackage");
            case SaleType.Buyer_Different_Sale1:
            case SaleType.Buyer_Different_Sale2:
            case SaleType.Buyer_Different_Sale3:
            case SaleType.Buyer_Different_Sale4:
            case SaleType.Buyer_Different_Sale5:
                return Localization.Localize("Treat Yourself\nto this AMAZING DEAL");
            case SaleType.VIP_Buyer_Sale1:
                return Localization.Localize("whale_package", "Exclusive VIP Offer");
            default:
                return Localization.Localize("whale_package", "Exclusive VIP Offer");
        }
    }

    /// <summary>
    /// Matches by substring against the store's sale ids, and the first hit in GetSalesIds order
    /// wins. For example, the key "buyer_sale1" is also contained in "vip_buyer_sale1". It logs an
    /// error and returns null when nothing matches.
    /// </summary>
    public static string GetPurchaseIdBySaleType(SaleType saleType) {
        string key = saleType.ToString().ToLower();
        string prefix = "";
        key = prefix + key;
        foreach(string cur in App.StoreConfig.GetSalesIds()) {
            if(cur.Contains(key)){
                return cur;
            }
        }
        Debug.LogError("SalesHandler :: Missing " + saleType.ToString().ToLower() + "in the config. Please add it.");
        return null;
    }

    #endregion

    #region Timed Sales

    /// <summary>
    /// Localized body text for the timed sale types; other types get the "not_implemented_lower"
    /// text.
    /// </summary>
    public static string GetDescriptionForLimitedTimeOffer(SaleType saleType) {
        switch(saleType) {
            case SaleType.TimedSale1_Jackpot:
                return Localization.Localize("time_sale_1");
            case SaleType.TimedSale2_Tournament:
                return Localization.Localize("time_sale_2");
            case SaleType.TimedSale3_DoubleUp:
                return Localization.Localize("time_sale_3");
            case SaleType.TimedSale4_Respin:
                return Localization.Localize("time_sale_4");
            case SaleType.TimedSale5_UnlockMachines:
                return Localization.Localize("time_sale_5");
            default:
                return Localization.Localize("not_implemented_lower");
        }
    }

    /// <summary>
    /// Localized title for the timed sale types, using the same fallback.
    /// </summary>
    public static string GetTitleForLimitedTimeOffer(SaleType saleType) {
        switch(saleType) {
            case SaleType.TimedSale1_Jackpot:
                return Localization.Localize("5x_jackpot_upper");
            case SaleType.TimedSale2_Tournament:
                return Localization.Localize("50_off_tournament_entry_lower");
            case SaleType.TimedSale3_DoubleUp:
                return Localization.Localize("2nd_chance_double_up_lower");
            case SaleType.TimedSale4_Respin:
                return Localization.Localize("repin_free_spin_lower");
            case SaleType.TimedSale5_UnlockMachines:
                return Localization.Localize("time_to_play_lower");
            default:
                return Localization.Localize("not_implemented_lower");
        }
    }

    /// <summary>
    /// Checks a sale type against the list for the current game, rebuilt on each call.
    /// </summary>
    public static bool GameAllowsSale(SaleType sale){
        int param = (int)sale;
        int[] allowedForGame = GetAllowedSalesForCurrentGame();
        foreach(int item in allowedForGame){
            if(item == param){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Types 1 to 20 are allowed in every game; the game chosen adds extras between 21 and 25. Type
    /// 25 is added only while MachineStateManager exists and still reports locked machines, so the
    /// result can change during play. The weights are built from it only once, in Awake.
    /// </summary>
    private static int[] GetAllowedSalesForCurrentGame(){
        List<int> rValue = new List<int>();
        for(int i = 1; i < 21; i++){
            rValue.Add(i);
        }
        switch(SlotsApp.getGame()){
            case SlotsApp.GameNames.Shakespeare:
                rValue.Add(21);
                rValue.Add(24);
                if(MachineStateManager.Instance != null && MachineStateManager.Instance.StillHaveLockedMachines()){
                    rValue.Add(25);
                }
            break;
            case SlotsApp.GameNames.SlotsRomance:
            case SlotsApp.GameNames.Favorites:
            case SlotsApp.GameNames.PresidentObamaSlots:
            case SlotsApp.GameNames.PharaohsPlunder:
            case SlotsApp.GameNames.SlotsBest:
                rValue.Add(21);
                rValue.Add(23);
                rValue.Add(24);
                if(MachineStateManager.Instance != null && MachineStateManager.Instance.StillHaveLockedMachines()){
                    rValue.Add(25);
                }
            break;
            case SlotsApp.GameNames.BibleSlots:
            case SlotsApp.GameNames.FairyTale:
            case SlotsApp.GameNames.LilWayneSlots:
                rValue.Add(21);
                rValue.Add(23);
                rValue.Add(24);
            break;
            case SlotsApp.GameNames.SlotsHeaven:
                rValue.Add(21);
                rValue.Add(22);
                rValue.Add(23);
                rValue.Add(24);
                if(MachineStateManager.Instance != null && MachineStateManager.Instance.StillHaveLockedMachines()){
                    rValue.Add(25);
                }
            break;
            case SlotsApp.GameNames.Umbrella:
                rValue.Add(21);
                rValue.Add(23);
                rValue.Add(24);
                if(MachineStateManager.Instance != null && MachineStateManager.Instance.StillHaveLockedMachines()){
                    rValue.Add(25);
                }
            break;
            default:
            break;
        }
        int[] returnVal = new int[rValue.Count];
        rValue.CopyTo(returnVal);
        return returnVal;
    }



    #endregion

    void Awake(){
        // Unity only keeps root objects across scene loads, so the object is detached before
        // DontDestroyOnLoad.
        gameObject.transform.parent = null;
        _instance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
        // Must run before any random sale is created, since CreateNewRandomSale rolls these
        // weights.
        InitializeWeights();
        _initialized = true;
        NotificationCenter.DefaultCenter.AddObserver(this, "OnBonusCollected");
    }

    /// <summary>
    /// Uses replacement so one type can be rolled again on later draws, and gives every type the
    /// same defaultChance weight.
    /// </summary>
    private void InitializeWeights(){
        weights = new RandomSet();
        weights.replacement = true;
        weights.clear();
        int[] supplyOfSale = GetAllowedSalesForCurrentGame();
        foreach(int option in supplyOfSale){
            weights.add(option, defaultChance);
        }
    }

    /// <summary>
    /// Creates the GameObject on first access. Unity runs Awake during AddComponent, and Awake also
    /// assigns _instance and the weights.
    /// </summary>
    public static SalesHandler Instance {
        get {
            if(_instance == null) {
                GameObject go = new GameObject("SalesHandler");
                _instance = go.AddComponent<SalesHandler>();
            }
            return _instance;
        }
    }
}
