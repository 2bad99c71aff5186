/*
 * Owns the player's subscription: validates store purchases with the game server, keeps the
 * resulting model in PlayerPrefs, and pays credits on first purchase and on each weekly collect. A
 * purchase flows from the store listener into ProcessPurchase and is posted to the server.
 * OnPurchaseValidated then saves it, rewards the player and forces a server collect. Collects,
 * whether forced here or started by SubscriptionsManager, come back through OnCollectWithServer
 * into CollectCurrentSubscription. Initialize must run before the subscription is read; it is
 * idempotent, and the getter, MustValidate, Awake and Start all call it.
 */
using UnityEngine;
using MiniJSON;
using System;
using pririto.storage;

public class SubscriptionHandler : DefaultHandler {
	
	#region Constants
	
	public const string SubscribedEvent = "SubscribedEvent";
	
	//prices
	private const float subscriptionPrice = 19.99f;
	private const int frameSkipper = 60;
	/// <summary>
	/// Collect period in days; AmountToCollect pays one periodic amount per full interval.
	/// </summary>
	private const int collectInterval = 7;
	/// <summary>
	/// PlayerPrefs key under which the encoded SubscriptionModel is stored.
	/// </summary>
	private const string subscription_key = "player_subscribed_gift";
    private static bool logging = false;
	
	#endregion
	
	#region Static Fields
	
	/// <summary>
	/// Set by Awake, or lazily by Instance when no Awake has run yet.
	/// </summary>
	private static SubscriptionHandler _instance = null;
	
	#endregion
	
	#region Private Fields
	
	private NativePurchase currentNativePurchase;
	private PurchaseModel currentPurchase;
	/// <summary>
	/// Null means no subscription; the button, the manager and MustValidate all branch on this.
	/// </summary>
	private SubscriptionModel currentSubscription;
	
	/// <summary>
	/// Guards Initialize so the listener and observer are registered once.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Set by CollectWithServer and cleared after each collect; its inverse is passed as the
	/// animation flag.
	/// </summary>
	private bool forcedCollect;
	
	#endregion
	
	#region Accessors
	
		
	public SubscriptionModel CurrentSubscription
	{
	
		// Lazily initializes, so callers that run before Awake still see the saved subscription.
		get 
		{ 
			if (!initialized) Initialize();
			return currentSubscription;  
		}
		// Every assignment is persisted immediately.
		set
		{
			currentSubscription = value;
			SaveCurrentSubscription();
		}
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Entry point for the store listener and OnDataReady; it stores the purchase and the native
	/// receipt in fields that OnPurchaseValidated reads later.
	/// </summary>
	public void ProcessPurchase(NativePurchase subscriptionNativePurchase)
	{		
		//Only bonafide, non made up purchases from iTunes get through here, our server will make sure of that
		if (!MustValidate(subscriptionNativePurchase)) return;
		
		//we check if there's a subscription already we should use that products's id
		currentPurchase = new PurchaseModel();
		currentPurchase.PurchaseType = Consumable.subscription;
		currentPurchase.Id = subscriptionNativePurchase.Sku;
		currentNativePurchase = subscriptionNativePurchase;
		
		//Create a subscription and send it to the server
		ValidatePurchasedSubscription();
	}
	
	/// <summary>
	/// Accepts a purchase only while no subscription is held, so a second subscription purchase is
	/// ignored.
	/// </summary>
	private bool MustValidate(NativePurchase purchas)
	{
		Initialize();
		
		//If we don't have a subscription, validate this one
		if (currentSubscription==null) return true;

		//If none of the above, return false
		//We don't validate any other subscription bought
		return false;
	}
	
	
	/// <summary>
	/// Pays one periodic amount per whole collectInterval between the two dates, and never less
	/// than one. With a periodic amount of 300, a 15-day gap gives floor(15/7)=2 periods, so 600; a
	/// 3-day gap gives 0 periods, so 300.
	/// </summary>
	public decimal AmountToCollect(DateTime current, DateTime lastOne)
	{
		//After the timespan has elapsed, we should collect no matter what
		TimeSpan timeSpan = current - lastOne;
		decimal amount = ((decimal)Math.Floor(timeSpan.TotalDays/collectInterval)) * GetPeriodicAmount();
		
		if (amount == 0) return GetPeriodicAmount();
		
		return amount;
	}
	
	/// <summary>
	/// Moves LastCollected to the server's epoch timestamp, or to now when none was sent. It then
	/// credits the player for the gap since the previous collect, saves the model and the player,
	/// and shows the banner.
	/// </summary>
	public void CollectCurrentSubscription(string unparsedLastCollect = null, bool withAnimation = true)
	{
        Log("FFS " + unparsedLastCollect);
		// Captured before LastCollected is overwritten, since the amount is measured from it.
		DateTime initialTime = currentSubscription.LastCollected;
		
		currentSubscription.LastCollected = !string.IsNullOrEmpty(unparsedLastCollect) ? //we check if sever sent a particular last_collect 
			/*if it's not null*/	ConvertTimestampToUTC(unparsedLastCollect) :
			/*if it is*/			DateTime.UtcNow;
		
		decimal amountToCollect = AmountToCollect(currentSubscription.LastCollected, initialTime);

		//We calculate how much money should be assigned to the player
		App.Player.AddCredits(amountToCollect);
		
		//Debugging and saving
        Log(string.Format("SubscriptionHandler. CollectCurrentSubscription(). Last collect was {0}, current one is {1} and the amount calculated is {2}",initialTime,currentSubscription.LastCollected.ToString(), amountToCollect));
		
		SaveCurrentSubscription();
		
		App.Player.SaveState();

		SubscriptionsManager.Instance.AnimateCollectSubscription(amountToCollect);
		
		// Ends the forced-collect state that CollectWithServer set.
		forcedCollect = false;
	}
	
	#endregion
	
	#region Api Calls
	
	/// <summary>
	/// Sends the native receipt fields with the player's id; the reply arrives in
	/// OnPurchaseValidated.
	/// </summary>
	public void ValidatePurchasedSubscription()
	{
        Log("2jhtw34m SubscriptionHandler. Attempting to validate a subscription.");
		var data = new System.Collections.Generic.Dictionary<string, object>();
		data.Add( "user_public_id", App.Player.id);
		data.Add( "package_name", currentNativePurchase.PackageName);
		data.Add( "product_id", currentNativePurchase.Sku);
		data.Add( "token", currentNativePurchase.Token);		
		App.ApiRequester.DoPost("/api/subscriptions", data , OnPurchaseValidated);
	}

	/// <summary>
	/// PUTs a collect request for the current subscription; force adds an extra field and marks
	/// forcedCollect. OnCollectWithServer handles the reply.
	/// </summary>
	public void CollectWithServer(bool force = false)
	{
        Log("2jhtw34m SubscriptionHandler. Attempting to collect with the server.");
		var data = new System.Collections.Generic.Dictionary<string, object>();
		data.Add( "subscription_id", currentSubscription.Id);
				
		if (force){
			//makes sure server collect the subscription
			data.Add( "force_valid", "12g");
		}
		forcedCollect = force;
		App.ApiRequester.DoPut("/api/subscriptions/"+App.Player.id,data,OnCollectWithServer);
	}

	#endregion
	
	#region Api Responses
	
	/// <summary>
	/// Ignores replies without a validated key, and a false value wipes the stored subscription.
	/// Otherwise it builds a model from the server's start and last_collected epochs plus the
	/// native token, and saves it before any reward.
	/// </summary>
	private void OnPurchaseValidated( string method, System.Collections.Generic.Dictionary<string, object> response )
	{
        Log("2jhtw34m SubscriptionHandler. OnPurchaseValidated : "+Json.Serialize(response));
		if (response == null || !response.ContainsKey("validated"))
			return;
		
		JsonDictionary data = new JsonDictionary( response );

        if(!data.getBool("validated"))
		{
			InvalidPurchase();
			return;
		}

		JsonDictionary jsonSubscription = data.getJsonDictionary(SUBSCRIPTION);
		
		string userSubId = jsonSubscription.getString("user_subscription_id",string.Empty);
		
		//Here we give the user everything they should
		SubscriptionModel newSub = new SubscriptionModel();
		newSub.FirstSubscribed = jsonSubscription.getEpochInUTC("start");
        Log("2jhtw34m First subscribed : " + newSub.FirstSubscribed.ToLocalTime());
		newSub.LastCollected = jsonSubscription.getEpochInUTC("last_collected");
        Log("2jhtw34m Last collected : " + newSub.LastCollected.ToLocalTime());
		newSub.Token = currentNativePurchase.Token;
		newSub.Id = userSubId;
		
		//If the new subscription comes from the server, we just save it
		currentSubscription = newSub;
		SaveCurrentSubscription();
		
		// A last collect later than the start marks a subscription that was already paid out, so
		// only the saved model is refreshed. The initial reward and the purchase bookkeeping run
		// only when last_collected is not after start.
		if (currentSubscription.FirstSubscribed < currentSubscription.LastCollected){
			return;
		}

		// Rewards the initial amount, which is four periodic amounts, then passes the purchase at
		// the fixed price through each of the other purchase handlers in turn.
		currentPurchase.SalePrice = subscriptionPrice;
        RewardPlayer( Consumable.credits, (int)GetInitialAmount() );
		RegisterPurchase(ref currentPurchase);
		
		ScratchCardHandler.Instance.ProcessPurchase(ref currentPurchase);
		
		VipHandler.Instance.ProcessPurchase(ref currentPurchase );

		ClubsBonusHandler.Instance.ProcessPurchase(ref currentPurchase);
		
		TimedSalesHandler.Instance.ProcessPurchase(ref currentPurchase, ref currentNativePurchase);
		TrackingHandler.Instance.ProcessPurchase(currentPurchase, currentNativePurchase );
		
		App.Player.SaveState();

        //sends TransactionID to server
        CollectWithServer(true);
		
		//Show the receipt when we are done
		ConnectionlessPopupManager.EnableWindow<SubscriptionReceipt>(Priority.Normal, true);

	}
	
	/// <summary>
	/// Runs on this persistent object, so the receipt window can deactivate right after starting
	/// it.
	/// </summary>
	public void DelayShowReceipts(){
		//Show the receipt when we are done
		StartCoroutine( ShowReceiptAndAnimation() );
	}
	
	/// <summary>
	/// Shows the initial amount on the banner, then after 2.5 seconds hands the purchase to the
	/// store controller.
	/// </summary>
	private System.Collections.IEnumerator ShowReceiptAndAnimation(){
		
		SubscriptionsManager.Instance.AnimateCollectSubscription((decimal) (int)GetInitialAmount());
		yield return new WaitForSeconds( 2.5f );
		StoreController.HandlePurchased(currentPurchase);
	}
	
	/// <summary>
	/// Updates lifetime purchase stats; revenue is kept in hundredths via a truncating cast.
	/// SamePurchases becomes true when no item was recorded before, false when the new id differs,
	/// and stays as is on a repeat.
	/// </summary>
	private void RegisterPurchase( ref PurchaseModel purchase )
	{
		//Register purchases
		string lastMaxItemPurchased = this.Player.MaxItemPurchased;
		this.Player.MaxItemPurchased = purchase.Id;
		this.Player.last_purchase = DateTime.UtcNow;
		this.Player.TotalPurchase += purchase.SalePrice;
		this.Player.TotalRevenue += (int)(purchase.SalePrice * 100);
		this.Player.LastPurchasePrice = purchase.SalePrice;
		this.Player.NumPurchase++;
		
		if( string.IsNullOrEmpty( lastMaxItemPurchased ) )
			this.Player.SamePurchases = true;
		else if( lastMaxItemPurchased != this.Player.MaxItemPurchased )
			this.Player.SamePurchases = false;
	
	}
	
	
	/// <summary>
	/// Releases SubscriptionsManager's collecting lock first, whatever the reply. Credits are paid
	/// only when both success and collected are true, using the server's last_collected.
	/// </summary>
	private void OnCollectWithServer( string method, System.Collections.Generic.Dictionary<string, object> response )
	{
        Log("2jhtw34m SubscriptionHandler. OnCollectWithServer: "+Json.Serialize(response));
		SubscriptionsManager.Instance.CollectAnswered();

		JsonDictionary subDictionary = new JsonDictionary(response[SUBSCRIPTION] as System.Collections.IDictionary);
        JsonDictionary jsonResponse = new JsonDictionary( response );            
		
		if (!jsonResponse.getBool("success"))
		{
			//if the server comms failed, don't collect
			return;
		}
		
		//only collect if the server has collected it
		if (!jsonResponse.getBool("collected"))
		{
			return;	
		}
          

		CollectCurrentSubscription( subDictionary.getString("last_collected",string.Empty) , !forcedCollect);

	}
	
	#endregion
	
	#region Singleton Implementation
	
	/// <summary>
	/// On first access, finds an existing handler in the scene or creates a GameObject for one.
	/// </summary>
	public static SubscriptionHandler Instance
	{
		get
		{
			//If we are not doing it manually, We should set up a GameObject with this component somehow
			//For some reason the object wasn't pumped in the editor
			if(_instance == null)
			{
				_instance = FindObjectOfType<SubscriptionHandler>();
				if (_instance == null)
				{
					GameObject go = new GameObject( "SubscriptionHandler [Self Generated]" );
					_instance = go.AddComponent<SubscriptionHandler>();
				}
			}
			
			return _instance;
		}
	}
	
	#endregion
	
	#region Daisy Chain Unity Methods
	
	private void Awake()
	{
		// A second copy destroys itself, so only one handler exists.
		if(_instance != null && this != _instance)
        {
            Destroy(gameObject);
			
			return;
		}

        // Detached to the scene root, since DontDestroyOnLoad only applies to root objects.
        gameObject.transform.parent = null;
		_instance = this;
		DontDestroyOnLoad(gameObject);
		Initialize();
	}
	
	/// <summary>
	/// Registers the store listener, loads the saved model and observes OnDataReady, once only.
	/// </summary>
	private void Initialize()
	{
		if(initialized) return;
		
		initialized = true;
		
		App.Purchases.addSubscriptionListener(ProcessPurchase);
		currentSubscription = ParseCurrentSubscription();

        NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
	}
	
	#endregion
	/// <summary>
	/// Static, but it encodes the instance's current model and flushes PlayerPrefs to disk.
	/// </summary>
	private static void SaveCurrentSubscription()
	{
		PlayerPrefs.SetString(subscription_key, Instance.currentSubscription.Encode());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A missing key means no subscription and returns null; otherwise the stored JSON is decoded
	/// into a new model.
	/// </summary>
	private SubscriptionModel ParseCurrentSubscription()
	{
        var subscriptionModel = new SubscriptionModel();
		if (PlayerPrefs.HasKey(subscription_key))
        {
            subscriptionModel.Decode(PlayerPrefs.GetString(subscription_key,"{}"));
			return subscriptionModel;
		}	
		
		return null;
	}

	/// <summary>
	/// Called on a rejected validation: clears both the in-memory and the stored subscription.
	/// </summary>
	void InvalidPurchase()
	{
		currentSubscription = null;
		PlayerPrefs.DeleteKey( subscription_key );
		PlayerPrefs.Save();
	}

	void Start ()
	{
		Initialize();
	}

	/// <summary>
	/// When data arrives with no local subscription but the store reports an active one, that
	/// purchase is run through validation again.
	/// </summary>
	void OnDataReady(){
		if(currentSubscription == null && App.Player.id != " " && App.Purchases.GetActiveSubscription() != null)
			ProcessPurchase(App.Purchases.GetActiveSubscription());
	}
	
	#region Getters
	/// <summary>
	/// The initial bonus is three periodic amounts, and GetInitialAmount adds one more, so a
	/// periodic amount of 300 gives 900 and 1200.
	/// </summary>
	public decimal GetInitialBonus(){
        return GetPeriodicAmount() * 3;
	}
	
	public decimal GetInitialAmount(){
		return GetInitialBonus()+GetPeriodicAmount();
	}
	
	/// <summary>
	/// Four periodic amounts.
	/// </summary>
	public decimal GetMonthlyAmount(){
		return GetPeriodicAmount()*4;
	}
	
	/// <summary>
	/// 30% of the credit amount at package index 3, rounded down: 10000 credits gives 3000.
	/// </summary>
	public decimal GetPeriodicAmount(){
		return (decimal) Math.Floor( PackagesManager.GetCreditsAmountByIndex(CREDITS, 3) * 0.3f );
	}
	
	public float GetSubscriptionPrice(){
		return subscriptionPrice;
	}
	#endregion
	

	
	#region Utiliy
	
	/// <summary>
	/// Compares calendar dates only, ignoring the time of day.
	/// </summary>
	private static bool DatesMatch(DateTime one, DateTime two)
	{
		return one.Year == two.Year && one.Month == two.Month && one.Day == two.Day;
	}
	
	/// <summary>
	/// Parses the server's numeric string; non-numeric input throws.
	/// </summary>
	public static DateTime ConvertTimestampToUTC(string timestamp)
	{
		return ConvertTimestampToUTC(Int32.Parse(timestamp));
	}
	
	/// <summary>
	/// Converts Unix epoch seconds to a UTC DateTime; 86400 gives one day after the epoch.
	/// </summary>
	public static DateTime ConvertTimestampToUTC(int timestamp)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds( timestamp );
	}
	
	/// <summary>
	/// Pads single digits with a leading zero: 7 gives "07", while 12 stays "12".
	/// </summary>
	public static string FormatQuantity( int quantity )
	{
		if(quantity > 9)
			return quantity.ToString();
		else
			return "0" + quantity;
	}
	
	/// <summary>
	/// Prints only when logging is set, at error level.
	/// </summary>
	private static void Log( object message )
	{
        if (logging)
            Debug.LogError(message);
	}
	
	#endregion
}
