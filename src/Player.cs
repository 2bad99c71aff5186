/*
 * Holds one player's state (credits, experience, level, purchases, coupons, identity) as a
 * ScriptableObject and keeps it in PlayerPrefs under keys that start with "player_". Initialize
 * runs Load, which restores from PlayerPrefs when the created flag is set and builds defaults
 * otherwise, then creates PlayerProperties and saves. Server replies come in through UpdateData,
 * which sets identity fields, hands the data to the properties object, then compares level and
 * experience to decide whether TrustServerData takes the server values. Credit changes clamp at
 * zero and raise a one-shot out-of-credits flag. Encode builds the dictionary sent upstream, and
 * SoftSave writes only fields tagged SoftSaved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MiniJSON;
using pririto.storage.utils;
using pririto.plugins;
using System.Linq;

//
// The Player Object holds basic player data such as the total number of credits currently available and the player's unique
// identifier.
//
public class Player : ScriptableObject
{
    /// <summary>
    /// New players get a single space here, and UpdateData accepts a server id only while that
    /// placeholder is still in place.
    /// </summary>
    public string id;
    public string uuid;
    public string support;
    /// <summary>
    /// Save writes clientCreated under this same key, so the first SaveState after CreateNewPlayer
    /// makes the next Load restore from PlayerPrefs.
    /// </summary>
    private string key_created = "player_client_created";

    /// <summary>
    /// SoftSave writes this as a string under the same key that Save uses, and ParseCredits reads
    /// it back as a string first.
    /// </summary>
    [SoftSaved("player_credits")]
    private decimal _credits;
    [UnityEngine.SerializeField]
    [SoftSaved("player_experience")]
    private decimal _experience;
    /// <summary>
    /// MinValue stands for "never collected" until a value is loaded or set.
    /// </summary>
    public DateTime last_daily_credits = DateTime.MinValue;
    public DateTime created_at;
    public string playerBucket;
    public int clientCreated;

    /// <summary>
    /// SoftSave stores this with SetInt under the key Save also uses, so either writer leaves a
    /// value LoadFromLocal can read.
    /// </summary>
    [SoftSaved("player_level")]
    public int level;
    public int last_daily_amount;
    public int levelGift;
    public int no_ads;
    [UnityEngine.SerializeField]
    private int lifetimePlays;
    public int bonuses_collected;
    public string linkCode;
    private string email;

    /// <summary>
    /// AddCoupon and the Coupons getter keep this list sorted by expiration date and drop coupons
    /// flagged as expired.
    /// </summary>
    public List<Coupon> coupons = new List<Coupon>();
    /// <summary>
    /// Default dates are set in the past. CreateNewPlayer and the coupon load failure path reset
    /// them to the same offsets.
    /// </summary>
    public DateTime last_coupon = DateTime.UtcNow.AddDays(-3);
    public string fresh_player_coupon = " ";
    public DateTime last_fresh_player_coupon = DateTime.UtcNow.AddDays(-14);
    public string last_used_coupon = string.Empty;

    public DateTime last_purchase = DateTime.UtcNow.AddDays(-2);
    public string max_item_purchased = " ";
    /// <summary>
    /// Key is a unit price and value is a purchase count. ActualTotalPurchase sums price times
    /// count. JSON storage turns the keys into strings, and ParsePurchaseLog parses them back.
    /// </summary>
    Dictionary<float, int> purchase_log = new Dictionary<float, int>(); // keeps history of IAP for max_item_purchased calculations.
    
    public float total_purchased;
    private int num_purchase;
    /// <summary>
    /// The server merge in TrustServerData only ever raises this, never lowers it.
    /// </summary>
    public int totalRevenue; // real total purchased, ignoring coupons
    private float lastPurchasePrice; // the actual price of the last purchase
    
    public Dictionary<string, decimal> playerStats = new Dictionary<string, decimal>();
    public bool isNew = true;
    /// <summary>
    /// Stays null until CreateNewPlayer runs or ParseNetworkPromo gets a non-null dictionary.
    /// </summary>
    private Dictionary<string, string> network_promo;

    private bool samePurchases = true;
    
    /// <summary>
    /// Cleared only by reading JustOOC, so each drop below the minimum bet is reported once.
    /// </summary>
    private bool justOOC; // just went out of credits. this is set to true when the player doesn't have enough credits to play at the smallest bet.
    
    private bool receivedHDAward; // if the player received the HD gift, it is set to true.

    /// <summary>
    /// Only the presence of this key matters. CleanupCoupons checks HasKey, and the stored value is
    /// never read here.
    /// </summary>
    private static string CleanupKey = "deleted_previous_coupons";
    [UnityEngine.SerializeField]
    private PlayerProperties properties;

    /// <summary>
    /// Time elapsed since the player's previous session.
    /// </summary>
    public TimeSpan TimeSinceLastSession = new TimeSpan(0);


    /// <summary>
    /// Replaced in LoadFromLocal by the stored last-login time and used to compute
    /// TimeSinceLastSession.
    /// </summary>
    private DateTime lastLoad = DateTime.UtcNow;

    /// <summary>
    /// Called when gameobject is created.
    /// </summary>
    void OnEnable()
    {
    }

    /// <summary>
    /// Must be called before UpdateData, Encode or SaveState so that properties exists.
    /// </summary>
    public void Initialize() 
    {
        Load();
    }

    public void SoftSave()
    {
        // Uses reflection over public and private instance fields and keeps only those carrying
        // the SoftSaved attribute, such as _credits, _experience and level.
        foreach (FieldInfo field in (from field in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                                    where Attribute.IsDefined(field, typeof(SoftSaved)) 
                                    select field))
        {
            // Uses the first SoftSaved attribute on the field. Its serializedName is the
            // PlayerPrefs key.
            string serializedName = (field.GetCustomAttributes(typeof(SoftSaved), true)[0] as SoftSaved).serializedName;
            Type fieldType = field.FieldType;
            // Strings, decimals and bools are stored through ToString. This is why credits and
            // experience are saved as strings, and why ParseCredits and ParseExperience try a
            // string read first.
            if (fieldType == typeof(string) || fieldType == typeof(decimal) || fieldType == typeof(bool))
            {
                PlayerPrefs.SetString(serializedName, field.GetValue(this).ToString());
            }
            else if (fieldType == typeof(int))
            {
                // Ints go through SetInt, matching the GetInt reads in LoadFromLocal.
                PlayerPrefs.SetInt(serializedName, (int)field.GetValue(this));
            }
            else if (fieldType == typeof(float) || fieldType == typeof(float))
            {
                PlayerPrefs.SetFloat(serializedName, (float)field.GetValue(this));
            }
            else
            {
                // Unsupported field types are logged and skipped, and the remaining fields are
                // still written.
                D.LogClientError("Can't Serialize property " + field.Name + " because type " + fieldType + " is not supported.");
            }
        }
        // Flushes every value set above to disk in one write.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves the state of the Player object.
    /// </summary>
    public void SaveState()
    {
        // Writes the player fields first. An exception from properties.Save is caught and logged,
        // so it does not stop the final flush below.
        Save();
        try
        {
            // Throws a NullReferenceException that the catch logs if properties has not been
            // created yet.
            properties.Save();
        }
        catch (Exception e)
        {
            D.LogClientError("Player :: WARNING exception while saving player properties : " + e.ToString() + ", " + e.StackTrace);
        }
        // Flushes again so that anything written by properties.Save reaches disk.
        PlayerPrefs.Save();
    }



    /// <summary>
    /// Called by the server to overwrite local data.
    /// </summary>
    /// <param name="diff"></param>
    public void UpdateData(IDictionary diff)
    {
        // The id is taken only while it is still the " " placeholder set by CreateNewPlayer, so a
        // server reply never replaces an assigned id.
        if ( diff.Contains( "id" ) && id == " " )
        {
            id = diff[ "id" ].ToString();
        }
        if( diff.Contains( "support" ) )
        {
            support = diff[ "support" ].ToString();
        }

        if( diff.Contains( "link_code" ) )
        {
		    linkCode = diff[ "link_code" ].ToString();
        }

        // Properties are updated before the level and experience comparison. If TrustServerData
        // runs it calls SaveState, and Save below then writes a second time.
        properties.UpdateData(diff);
        ProcessRemainingAttributes(diff);
        Save();
    }

    /// <summary>
    /// Sets the total credits.
    /// </summary>
    /// <param name="amount">New credit total.</param>
    public void SetCredits(decimal amount)
    {
        // Clamps before checking. Example: if GetMinimumBet returns 250 and amount is 100, credits
        // become 100 and justOOC is set. A negative amount becomes 0 and also sets the flag.
        _credits = boundValue(amount);
        if (_credits < GetMinimumBet())
        {
            justOOC = true;
        }
    }

    /// <summary>
    /// Add the amount to the total credits.
    /// </summary>
    /// <param name="amount">Credits to add.</param>
    public void AddCredits(int amount)
    {
        // The int is widened to decimal before the sum, then clamped at zero the same way as the
        // decimal overload.
        _credits = boundValue(_credits + amount);

        if (_credits < GetMinimumBet())
        {
            justOOC = true;
        }
    }

    /// <summary>
    /// Same as the int overload. A negative amount subtracts credits, and the result is clamped at
    /// zero.
    /// </summary>
    public void AddCredits(decimal amount)
    {
        _credits = boundValue(_credits + amount);

        if (_credits < GetMinimumBet())
        {
            justOOC = true;
        }
    }

    /// <summary>
    /// Clamps the value so it never goes below zero.
    /// </summary>

    public decimal boundValue(decimal value)
    {
        // Only a floor is applied: -50 returns 0, and there is no upper limit.
        if (value < 0)
        {
            return 0;
        }
        return value;
    }

    public decimal GetMinimumBet()
    {
        // With no bets configured the floor is a fixed 25. Otherwise it is 25 times the first bet,
        // so a first bet of 4 gives 100.
        if (Economy.getBetCount() < 1)
        {
            return 25;
        }
        return Economy.getBet(0) * 25;
    }

    /// <summary>
    /// Encodes this object for serialization.
    /// </summary>
    /// <returns>The encoded object.</returns>
    public Dictionary<string, object> Encode()
    {
        
        // Builds a fresh dictionary on each call. Player fields go in first, then plugin and
        // device values, then entries from properties.
        Dictionary<string, object> playerDict = new Dictionary<string, object>( );
        playerDict.Add("level", level);
        // Older clients read "experience" as an int, so 0 is sent there and the real value travels
        // as a decimal string in experience_bind.
        playerDict.Add("experience", 0); // Deprecated - left in so old cached versions of app won't break.
        playerDict.Add("experience_bind", experience.ToString());
        playerDict.Add("credits", credits);
        playerDict.Add("no_ads", no_ads);
        // Sent as a string, and TrustServerData parses it back with float.Parse.
        playerDict.Add("total_purchase", TotalPurchase.ToString());
        playerDict.Add("total_revenue", totalRevenue);
        playerDict.Add("lifetime_plays", lifetimePlays);
        playerDict.Add("level_gift", levelGift);

        playerDict.Add("google_ad_id", DeviceIdPlugin.GetGoogleAdId());
        playerDict.Add("client_version", DeviceIdPlugin.GetClientVersion());
        // Country is added only when the plugin returns a non-empty value, so the key can be
        // absent.
        if (DeviceIdPlugin.GetCountry() != string.Empty)
        {
            playerDict.Add("country", DeviceIdPlugin.GetCountry());
        }
        // Goes through the Email property, so a non-empty device email takes the place of the
        // stored one.
        playerDict.Add("email", Email);
        if (InstalledAppsPlugin.HasFetchedInstalledApps())
        {
            playerDict.Add("installed_packages", InstalledAppsPlugin.GetNetworkAppsCount());
        }

        // Added as a DateTime object. How it is turned to text is left to the serializer the
        // caller uses.
        playerDict.Add("last_daily_credits", last_daily_credits);

        // The flag is set by TrustServerData when the server reports free_item, so once set it is
        // echoed back on every encode.
        if (PlayerPrefs.HasKey("player_got_free_item"))
        {
            playerDict.Add("free_item", 1);
        }
        
        // The same dictionary is passed by ref so the properties object adds its own entries after
        // the player's.
        properties.Encode(ref playerDict);

		return playerDict;
    }

    /// <summary>
    /// Gathers the properties that uniquely identify this device.
    /// </summary>
    /// <returns> The device specific properties object.</returns>
    public object GetDeviceProperties()
    {
        // Kept apart from Encode, so device identifiers are sent only where a caller asks for
        // them.
        Dictionary<string, object> deviceProperties = new Dictionary<string, object>();

        deviceProperties.Add("mac", DeviceProperties.MacAddress);
        deviceProperties.Add("model", DeviceProperties.DeviceModel);
        deviceProperties.Add("os", DeviceProperties.OSVersion);
        deviceProperties.Add("language", DeviceProperties.LanguageCode);
        deviceProperties.Add("platform", DeviceProperties.Platform);
        deviceProperties.Add("idfa", DeviceProperties.Idfa);

        return deviceProperties;
    }

    /// <summary>
    /// Creates a new unique identifier.
    /// </summary>
    /// <returns>The new user unique identifier.</returns>
    string createNewUserId()
    {
        // Returns the device id from the plugin rather than generating a value. Only
        // CreateNewPlayer calls it.
        return DeviceIdPlugin.GetDeviceId();
    }

    /// <summary>
    /// Reads the UUID from PlayerPrefs.
    /// </summary>
    private string ParseUUID()
    {
        // PlayerPrefs.GetString returns an empty string when the key is missing.
        string parsedUUID = PlayerPrefs.GetString("player_uuid");

        return parsedUUID;
    }

    private decimal ParseCredits()
    {
        // Tries the string form that Save and SoftSave write. If the key is missing the empty
        // string fails to parse, and the catch falls back to an int read that defaults to 0.
        decimal returnedCredits = 0;
        try 
        {
            returnedCredits = decimal.Parse(PlayerPrefs.GetString("player_credits"));
        }
        catch (Exception)
        {
            returnedCredits = decimal.Parse(PlayerPrefs.GetInt("player_credits", 0).ToString());
        }
        return returnedCredits;
    }

    private decimal ParseExperience()
    {
        // Same string-then-int fallback as ParseCredits, for the experience key.
        decimal returnedExperience = 0;
        try 
        {
            returnedExperience = decimal.Parse(PlayerPrefs.GetString("player_experience"));
        }
        catch (Exception)
        {
            returnedExperience = decimal.Parse(PlayerPrefs.GetInt("player_experience", 0).ToString());
        }
        return returnedExperience;
    }

    private void ParsePurchaseLog(IDictionary objects)
    {
        // Replaces the log instead of merging into it. Keys are parsed from the string form the
        // JSON writer produced, so "0.99" becomes 0.99f.
        purchase_log = new Dictionary<float, int>();
        var dict = objects as Dictionary<string, object>;
        foreach (var pair in dict)
        {
            var key = float.Parse(pair.Key);
            var value = int.Parse(pair.Value.ToString());
            purchase_log.Add(key, value);
        }
    }

    private void ParsePlayerStats(IDictionary definition)
    {
        // Replaces the stats dictionary. Each value is stringified and then parsed as a decimal.
        playerStats = new Dictionary<string, decimal>();
        var defDict = definition as Dictionary<string, object>;
        foreach (var pair in defDict)
        {
            playerStats.Add(pair.Key, decimal.Parse(pair.Value.ToString()));
        }
    }

    private void ParseNetworkPromo(IDictionary objects)
    {
        // Null input leaves network_promo as it was, which can still be null.
        if (objects == null)
        {
            return;
        }
        network_promo = new Dictionary<string, string>();
        var dict = objects as Dictionary<string, object>;
        foreach (var pair in dict)
        {
            // Values are stored through ToString, so numbers or booleans from JSON become their
            // text form.
            network_promo.Add(pair.Key, pair.Value.ToString());
        }
    }

    public void DeleteCoupon(string id)
    {
        // Removes only the first coupon whose Id matches. The break is needed because changing the
        // list while foreach keeps enumerating would throw on the next step.
        foreach (var coupon in coupons)
        {
            if (coupon.Id == id)
            {
                coupons.Remove(coupon);
                break;
            }
        }
    }

    public void AddCoupon(Coupon newCoupon)
    {
        // Coupon types containing "first_time" are recorded as the fresh-player coupon. Any other
        // type clears last_used_coupon.
        coupons.Add(newCoupon);
        last_coupon = DateTime.UtcNow;
        if (newCoupon.CouponType.IndexOf("first_time") > -1)
        {
            fresh_player_coupon = newCoupon.Id;
            last_fresh_player_coupon = DateTime.UtcNow;
        }
        else
        {
            last_used_coupon = string.Empty;
        }
        // Only coupons already flagged Expired are removed here. ProcessCoupons is not called, so
        // a coupon past its date but not yet flagged stays in the list.
        SortCouponsByExpiration();
        ClearExpiredCoupons(); 
        // Saves at once so the new coupon is on disk even if the session ends soon after.
        SaveState(); // add sooner than later, you don't wanna loose your reward
    }

    /// <summary>
    /// Removes legacy coupons to deal with free spin exploit
    /// </summary>
    private void CleanupCoupons()
    {
        // first time cleanup
        if (PlayerPrefs.HasKey(CleanupKey)) { return; }
        
        // delete existing coupons & mark as cleaned up
        PlayerPrefs.SetString("player_coupons", "[]");
        // Setting this key makes the wipe run once per install. Later calls return at the HasKey
        // check.
        PlayerPrefs.SetInt(CleanupKey, 2);
        PlayerPrefs.Save();
    }

    private void SortCouponsByExpiration()
    {
        // Ascending order puts the coupon that expires soonest first.
        coupons.Sort((a, b) =>
        {
            return DateTime.Compare(a.ExpirationDate, b.ExpirationDate);
        });
    }

    private string EncodeCoupons()
    {
        // When the game has no coupons, "[]" is stored whatever the list holds.
        if (CouponsHandler.GameHasCoupons)
        {
            List<IDictionary> encoded = new List<IDictionary>();
            foreach (var c in coupons)
            {
                encoded.Add(c.Encode());
            }
            return Json.Serialize(encoded);
        }
        else
        {
            return "[]";
        }
    }

    private List<Coupon> CreateCoupons(string encodedCoupons)
    {
        List<Coupon> returnedCoupons = new List<Coupon>();
        // Each element must be a Dictionary<string, object>. Bad or missing JSON throws here, and
        // the try in LoadFromLocal catches it and resets all coupon fields.
        IList list = Json.Deserialize(encodedCoupons) as IList;
        foreach (Dictionary<string, System.Object> couponDict in list)
        {
            Coupon coupon = new Coupon();
            coupon.Decode(couponDict);
            returnedCoupons.Add(coupon);
        }

        return returnedCoupons;
    }

    private void ProcessCoupons()
    {
        // Only flags coupons whose expiration date has passed. Removal is left to
        // ClearExpiredCoupons.
        for (int i = 0; i < coupons.Count; i++)
        {
            if (!coupons[i].Expired && DateTime.UtcNow > coupons[i].ExpirationDate)
            {
                coupons[i].ExpireCoupon();
            }
        }
    }

    private void ProcessLevelUpGift(int serverValue)
    {
        // Zero or negative server values are ignored, so the server cannot lower levelGift through
        // this path.
        if (serverValue > 0)
        {
            levelGift = serverValue;
        }
    }

    public void SetGift()
    {
        // Raises a value of 0 or 1 to 2 and saves at once. A value above 1 is left alone and
        // nothing is saved.
        if (levelGift <= 1)
        {
            levelGift = 2;
            SaveState();
        }
    }

    private void ClearExpiredCoupons()
    {
        // Removes every coupon flagged Expired in one pass.
        coupons.RemoveAll(c => c.Expired);
    }

    private void Load()
    {
        bool needsPropertiesGeneration = false;
        //Check to see if the player data has been initalized yet or if the player is new.
        if (PlayerPrefs.GetInt(key_created, 0) >= 1)
        {
            LoadFromLocal();
        }
        else
        {
            CreateNewPlayer();
		    needsPropertiesGeneration = true;
        }
        // Properties are recreated on every Load, after the player fields are in place.
        CreateCustomProperties(needsPropertiesGeneration);
       
		// Persists the defaults of a new player, including player_client_created, so the next Load
		// takes the local path.
		SaveState();
    }

    private void ProcessRemainingAttributes(IDictionary diff)
    {
        // Without a level entry nothing is reconciled, even if the reply holds credits or
        // experience.
        if (diff.Contains("level"))
        {
            if (forceUpdateFromServer)
            {
                // The flag is one-shot. It is cleared before the server data is applied, so only
                // the next reply is forced.
                forceUpdateFromServer = false;
                TrustServerData(diff);
            }
            else
            {
                // everything left is client data so we need to compare
                // first check the level
                int serverLevel = int.Parse(diff["level"].ToString());
                // if the server level is lower than local, we send to server on next save
                if (level > serverLevel)
                {
                    // Local level is ahead, for example 12 against 10, so local data is kept and
                    // goes back to the server on the next save.
                    return;
                }
                // if the server level is higher than local then we trust it as this isn't something that can be gamed
                if (level < serverLevel)
                {
                    // The server level is ahead, so all of the server's tracked values are taken.
                    TrustServerData(diff);
                    return;
                }
                // if levels are equal, we can use experience to determine who has the more current changes
                // keeping in mind that experience isn't something we save mid session so don't use client experience as a 
                // reference for higher or lower, just different so if the client level is different, we take the server value
                decimal serverExperience = !diff.Contains("experience_bind") ? (diff.Contains("experience") ? (decimal)(int.Parse(diff["experience"].ToString()))  : experience)    : decimal.Parse(diff["experience_bind"].ToString());
                // if the experience is greater than the server we send back to the server on the next save.
                if (experience > serverExperience)
                {
                    // At equal levels, server experience comes from experience_bind, then from the
                    // legacy int experience, and otherwise equals local experience so neither
                    // branch fires. Example: both at level 7, local 500 and server 450, so local
                    // is kept.
                    return; // not quite done yet
                }
                // take the server - although this shouldn't ever happen and may be an exploit attempt, we shouldn't take this as an
                // exploit since it would be much more direct to just update the local data
                if (experience < serverExperience)
                {
                    // Only strictly lower local experience takes the server data. Equal values
                    // leave everything as it is.
                    TrustServerData(diff);
                }
            }
        }

        return;
    }

    private void TrustServerData(IDictionary diff)
    {
        // now take server value and assume it's the most up to date across all our sessions.
        level = diff["level"] != null? int.Parse(diff["level"].ToString()) : level;
        // Keeps the economy's level in step with the value just taken.
        Economy.setLevel(level);
        // NumberStyles.Any lets the server string carry signs, separators or currency symbols.
        _credits = diff["credits"] != null ? decimal.Parse(diff["credits"].ToString(), System.Globalization.NumberStyles.Any) : _credits;
        experience = !diff.Contains("experience_bind") ? (diff.Contains("experience") ? (decimal)(int.Parse(diff["experience"].ToString())) : experience) : decimal.Parse(diff["experience_bind"].ToString(), System.Globalization.NumberStyles.Any);

        if (diff["total_purchase"] != null)
        {
            // Purchase total, revenue and lifetime plays are only ever raised to the server value,
            // never lowered.
            var totalPurchaseServer = float.Parse(diff["total_purchase"].ToString());
            if(totalPurchaseServer > TotalPurchase)
            TotalPurchase = totalPurchaseServer;
        }

        // A missing key counts as 0, which can never lower the local value.
        var totalRevenueServer = diff.Contains("total_revenue") ? int.Parse(diff["total_revenue"].ToString()) : 0;
        if (totalRevenueServer > totalRevenue)
        {
            totalRevenue = totalRevenueServer;
        }

        var lifeTimePlaysServer = diff.Contains("lifetime_plays") ? int.Parse(diff["lifetime_plays"].ToString()) : 0;
        if (lifeTimePlaysServer > lifetimePlays)
        {
            lifetimePlays = lifeTimePlaysServer;
        }

        if (diff.Contains("free_item"))
        {
            // Stored straight to PlayerPrefs, so Encode reports free_item from then on.
            PlayerPrefs.SetInt("player_got_free_item", 1);
        }
                
        if (diff.Contains("no_ads"))
        {
            int noAdsServer = int.Parse(diff["no_ads"].ToString());
            // Only values above 1 are taken. Server values of 0 or 1 leave the local value, which
            // defaults to 1.
            if (noAdsServer > 1)
            {
                no_ads = noAdsServer;
            }
        }

        if (diff["level_gift"] != null)
        {
            ProcessLevelUpGift(int.Parse(diff["level_gift"].ToString()));
        }

        if (diff.Contains("same_purchases"))
        {
            // bool.Parse accepts "True" or "False" in any case.
            samePurchases = bool.Parse(diff["same_purchases"].ToString());
        }

        // This is Update, not the UpdateData that UpdateData already called on the properties
        // object.
        properties.Update(diff);
        
        // Persists straight away. When called from UpdateData, Save runs again afterwards.
        SaveState();
    }

    private void CreateNewPlayer()
    {
        // Sets every field to its starting value in memory only. Load's following SaveState writes
        // them out.
        id = " ";
        Economy.setLevel(1);
        uuid = createNewUserId();
        support = "00-00-00";
        // The configured initial credits are converted through Int64, so a whole number is stored.
        _credits = Convert.ToInt64(Economy.initialCredits);
        experience = 0;
        created_at = DateTime.UtcNow;
		// Random.Range with int bounds returns 1 to 10, so 1 to 5 give "A" and 6 to 10 give "B",
		// an even split.
		playerBucket = UnityEngine.Random.Range(1, 11) < 6 ? "A" : "B";
        last_daily_credits = DateTime.MinValue;
        last_daily_amount = 0;
        // This value is saved under key_created, and that flag sends the next Load to
        // LoadFromLocal.
        clientCreated = 1;
        level = 1;
        no_ads = 1;
        lifetimePlays = 0;
        bonuses_collected = 0;
        linkCode = "000000";
        email = string.Empty;
        coupons = new List<Coupon>();
        last_coupon = DateTime.UtcNow.AddDays(-3);
        fresh_player_coupon = " ";
        last_fresh_player_coupon = DateTime.UtcNow.AddDays(-14);
        last_used_coupon = string.Empty;
        last_purchase = DateTime.UtcNow.AddDays(-2);
        max_item_purchased = " ";
        purchase_log = new Dictionary<float, int> ();
        total_purchased = 0;
        num_purchase = 0;
        totalRevenue = 0;
        lastPurchasePrice = 0;
        playerStats = new Dictionary<string, decimal>();
        levelGift = 0;
        samePurchases = true;
        isNew = true;
        network_promo = new Dictionary<string, string>();

        lastLoad = DateTime.UtcNow;
    }

    /// <summary>
    /// Creates the custom properties for Player.
    /// </summary>
    /// <param name="isPlayerNew">true if Player is new</param>
    private void CreateCustomProperties(bool isPlayerNew)
    {
        // The flag tells PlayerProperties whether to build defaults for a new player.
        properties = new PlayerProperties(isPlayerNew);
    }

    private void LoadFromLocal()
    {
        // Reads back the keys Save writes, using defaults where a key may be missing.
        id = PlayerPrefs.GetString("player_id");
        uuid            = ParseUUID();
        support         = PlayerPrefs.GetString("player_support", "00-00-00");
        _credits         = ParseCredits();
        experience      = ParseExperience();
        created_at      = DateTime.Parse(PlayerPrefs.GetString("player_created_at"));
		// The bucket is rolled again only when no bucket was ever stored, and Load's SaveState
		// then keeps it.
		playerBucket    = PlayerPrefs.GetString("player_bucket", UnityEngine.Random.Range(1, 11) < 6 ? "A" : "B");
        this.last_daily_credits = DateTime.Parse(PlayerPrefs.GetString("player_last_daily_credits"));
        clientCreated = PlayerPrefs.GetInt("player_client_created");
        level = PlayerPrefs.GetInt("player_level");
        no_ads = PlayerPrefs.GetInt("player_no_ads", 1);
        lifetimePlays = PlayerPrefs.GetInt("player_lifetime_plays", 0);
        bonuses_collected = PlayerPrefs.GetInt("player_bonuses_collected", 0);
        last_daily_amount = PlayerPrefs.GetInt("player_last_daily_amount", 0);
        linkCode = PlayerPrefs.GetString("player_link_code", "000000");
        email = PlayerPrefs.GetString("player_email", string.Empty);
        // Coupon fields are read only when the game uses coupons. Otherwise they keep their
        // initializer values.
        if (CouponsHandler.GameHasCoupons)
        {
            // Runs before the read so that a wiped "[]" list is what gets loaded.
            CleanupCoupons();
            try
            {
                coupons = CreateCoupons(PlayerPrefs.GetString("player_coupons"));
                last_coupon = DateTime.Parse(PlayerPrefs.GetString("player_last_coupon"));
                fresh_player_coupon = PlayerPrefs.GetString("player_fresh_coupon");
                last_fresh_player_coupon = DateTime.Parse(PlayerPrefs.GetString("player_last_fresh_coupon"));
                last_used_coupon = PlayerPrefs.GetString("player_last_used_coupon", last_used_coupon);
            }
            catch (Exception)
            {
                // Any failure reading coupon data resets all coupon fields to the same defaults
                // CreateNewPlayer uses.
                coupons = new List<Coupon>();
                last_coupon = DateTime.UtcNow.AddDays(-3);
                fresh_player_coupon = " ";
                last_fresh_player_coupon = DateTime.UtcNow.AddDays(-14);
                last_used_coupon = string.Empty;
            }        
        }
        last_purchase = DateTime.Parse(PlayerPrefs.GetString("player_last_purchase"));
        max_item_purchased = PlayerPrefs.GetString("player_max_item_purchased");
        // The "{}" default gives an empty log when the key was never written.
        ParsePurchaseLog(Json.Deserialize(PlayerPrefs.GetString("player_purchase_log", "{}")) as IDictionary);
        total_purchased = PlayerPrefs.GetFloat("player_total_purchased", 0);
        num_purchase = PlayerPrefs.GetInt("player_num_purchase", 0);
        totalRevenue = PlayerPrefs.GetInt("player_total_revenue", 0);
        lastPurchasePrice = PlayerPrefs.GetFloat("player_last_purchase_price", 0);
        ParsePlayerStats(Json.Deserialize(PlayerPrefs.GetString("player_stats")) as IDictionary);
        ParseNetworkPromo(Json.Deserialize(PlayerPrefs.GetString("player_network_promo", "{}")) as IDictionary);
        levelGift = PlayerPrefs.GetInt("player_levelGift");

        // Stored as the text of a bool, and "true" is used when missing.
        samePurchases = bool.Parse(PlayerPrefs.GetString("player_same_purchases", "true"));

        // Example: if the last login was stored two hours ago, TimeSinceLastSession is about two
        // hours and is passed to the RNG as the returning-user gap.
        lastLoad = PlayerPrefs.HasKey("player_last_login") ?  DateTime.Parse(PlayerPrefs.GetString("player_last_login")) : DateTime.UtcNow;
        TimeSinceLastSession = DateTime.UtcNow - lastLoad;
        SlotsRNGGod.setReturningUser( TimeSinceLastSession );
        // Only this line writes the last-login time, and Load's SaveState flushes it.
        PlayerPrefs.SetString("player_last_login", DateTime.UtcNow.ToString());

        // Syncs the economy with the level just loaded.
        Economy.setLevel(level);
    }

    /// <summary>
    /// Saves the Player object.
    /// </summary>
    private void Save()
    {
        // Writes every key LoadFromLocal reads, except the last-login time. Decimals and dates are
        // stored as strings, counters as ints.
        PlayerPrefs.SetString("player_id", id);
        PlayerPrefs.SetString("player_uuid", uuid);
        PlayerPrefs.SetString("player_support", support);
        PlayerPrefs.SetString("player_credits", credits.ToString());
        PlayerPrefs.SetString("player_experience", experience.ToString());
        PlayerPrefs.SetString("player_created_at", created_at.ToString());
        PlayerPrefs.SetString("player_bucket", playerBucket);
        PlayerPrefs.SetString("player_last_daily_credits", last_daily_credits.ToString());
        PlayerPrefs.SetString("player_link_code", linkCode);
        PlayerPrefs.SetString("player_email", email);

        PlayerPrefs.SetInt("player_client_created", clientCreated);
        PlayerPrefs.SetInt("player_level", level);
        PlayerPrefs.SetInt("player_no_ads", no_ads);
        PlayerPrefs.SetInt("player_lifetime_plays", lifetimePlays);
        PlayerPrefs.SetInt("player_bonuses_collected", bonuses_collected);
       
        PlayerPrefs.SetInt("player_last_daily_amount", last_daily_amount);
        
        PlayerPrefs.SetString("player_coupons", EncodeCoupons());
        PlayerPrefs.SetString("player_last_coupon", last_coupon.ToString());
        PlayerPrefs.SetString("player_fresh_coupon", fresh_player_coupon);
        PlayerPrefs.SetString("player_last_fresh_coupon", last_fresh_player_coupon.ToString());
        PlayerPrefs.SetString("player_last_used_coupon", last_used_coupon);
        PlayerPrefs.SetString("player_last_purchase", last_purchase.ToString());
        PlayerPrefs.SetString("player_max_item_purchased", max_item_purchased);
        // Goes through the PurchaseLog property, and JSON turns the float keys into strings.
        PlayerPrefs.SetString("player_purchase_log", Json.Serialize(PurchaseLog));

        PlayerPrefs.SetFloat("player_total_purchased", total_purchased);
        PlayerPrefs.SetInt("player_num_purchase", num_purchase);
        PlayerPrefs.SetInt("player_total_revenue", totalRevenue);
        PlayerPrefs.SetFloat("player_last_purchase_price", lastPurchasePrice);
        PlayerPrefs.SetString("player_stats", Json.Serialize(playerStats) );
        PlayerPrefs.SetInt("player_levelGift", levelGift);
        PlayerPrefs.SetString("player_same_purchases", samePurchases.ToString());

        PlayerPrefs.SetString("player_network_promo", Json.Serialize(network_promo));

        // Player data is flushed before the currency and tournament stores save their own data.
        PlayerPrefs.Save();

        CurrencyMode.storeData();
        
        // The tournament data is stored only when a manager instance exists.
        if (BYOCTournamentManager.Instance != null) { BYOCTournamentManager.Instance.storeData ();}
    }

    /// <summary>
    /// Read-only, so credit changes go through SetCredits or AddCredits, which clamp and set the
    /// out-of-credits flag.
    /// </summary>
    public decimal credits
    {
        get 
        {
            return _credits;
        }
    }

    public decimal experience
    {
        get
        {
            return _experience;
        }
        set
        {
            _experience = value;
        }
    }

    public int LifetimePlays
    {
        get
        {
            return lifetimePlays;
        }
        set
        {
            lifetimePlays = value;
        }
    }

    public List<Coupon> Coupons
    {
        // Reading this changes the list: past-date coupons are flagged, sorted and removed. It
        // returns the live list, not a copy.
        get
        {
            ProcessCoupons();
            SortCouponsByExpiration();
            ClearExpiredCoupons();
            return coupons;
        }
    }

    public String MaxItemPurchased
    {
        get 
        { 
            return max_item_purchased; 
        }
        set
        {
            max_item_purchased = value;
        }
    }

    /// <summary>
    /// Gets the purchase log to avoid it from being modified on client.
    /// </summary>
    public Dictionary<float, int> PurchaseLog
    {
        get
        {
            return purchase_log;
        }
    }

    public float TotalPurchase
    {
        get
        {
            return total_purchased;
        }
        set
        {
            total_purchased = value;
        }
    }

    public int NumPurchase
    {
        get
        {
            return num_purchase;
        }
        set
        {
            num_purchase = value;
        }
    }

    public int TotalRevenue
    {
        get
        {
            return totalRevenue;
        }
        set
        {
            totalRevenue = value;
        }
    }

    /// <summary>
    /// Example: a log of {0.99: 2, 4.99: 1} gives 0.99*2 + 4.99 = 6.97.
    /// </summary>
    public float ActualTotalPurchase
    {
        get
        {
            float actualTotal = 0;
            foreach (var purchaseEntry in PurchaseLog)
            {
                actualTotal += (purchaseEntry.Key * purchaseEntry.Value);
            }
            return actualTotal;
        }
    }

    public float LastPurchasePrice
    {
        get
        {
            return lastPurchasePrice;
        }
        set
        {
            lastPurchasePrice = value;
        }
    }

    public Dictionary<string, decimal> PLAYER_STATS
    {
        get 
        { 
            return playerStats; 
        }
        set
        {
            playerStats = value;
        }
    }

    /// <summary>
    /// One-shot: ProcessRemainingAttributes clears it after the next server reply that has a level.
    /// </summary>
    public bool forceUpdateFromServer { get; set; }

    public Dictionary<string, string> networkPromo
    {
        get 
        {
            return network_promo;
            
        }
    }

    /// <summary>
    /// Read-and-clear: after a drop below the minimum bet, the first read returns true and later
    /// reads return false until credits drop again.
    /// </summary>
    public bool JustOOC
    {
        get
        {
            bool tempJustOOC = justOOC;
            justOOC = false;
            return tempJustOOC;
        }
    }

    /// <summary>
    /// Same read-and-clear pattern as JustOOC: returns true at most once each time the flag is set.
    /// </summary>
    public bool ReceivedHDGift()
    {
        if (receivedHDAward)
        {
            receivedHDAward = false;
            return true;
        }
        return false;
    }

    public bool SamePurchases
    {
        get
        {
            return samePurchases;
        }
        set
        {
            samePurchases = value;
        }
    }
    
    /// <summary>
    /// A non-empty device email always wins. The setter changes only the stored value, so the
    /// getter may still return the device email.
    /// </summary>
    public string Email
    {
        get
        {
            var deviceEmail = DeviceIdPlugin.GetEmail();
            if (deviceEmail != null && deviceEmail != string.Empty)
            {
                return deviceEmail;
            }
            else
            {
                return email;
            }
        }
        set
        {
            email = value;
        }
    }

   /// <summary>
   /// Load replaces this object with a new PlayerProperties on every call, so a value set here
   /// lasts only until the next Load.
   /// </summary>
   public PlayerProperties Properties
    {
        get
        {
            return properties;
        }
        set
        {
            properties = value;
        }
    }
}
