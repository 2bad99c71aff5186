/*
 * Holds the daily treasure state: nine prize rows, each with an open flag, plus purchased chances
 * and one free chance that returns at every reset. State is loaded from player properties and
 * PlayerPrefs when the OnDataReady notification arrives, and each change is written back through
 * SaveInfoToPlayerData. UpdateLogic counts down to the next reset; the reset then closes every
 * chest, restores the free chance and may queue the window. The window and the chests reach this
 * state through the static Instance and listen for the two events dispatched on this GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pririto.plugins;
using Com.EpixCode.Util.Events;
using UnityEngine;

/*
 * 
 * This script is designed to handle all the related functionality with the 'Daily Reset/Treasure Chest' feature
 * in the lobby.  Please look to the "DailyTreasureWindow.cs" script for the actual handling of the UI and chest placement
 * 
 */

public class DailyTreasureManager : FrameSkipper
{
    private const string ONE_FREE_KEY = "Free_Treasure_Chest";
    /// <summary>
    /// Static copy of hoursTillReset, set in Awake, so GetTimeUntilNextTreasure works without an
    /// instance.
    /// </summary>
    public static int HoursUntilReset = 24;
    private static DailyTreasureManager _instance;
    public bool queueTheWindow = true;
    public int hoursTillReset = 24;
    // x = credit amount, y = opened or not, 0 closed, 1 open
    private int[] defaultPrizes = new int[] { 250, 250, 250, 250, 500, 1000, 2500, 5000, 10000 };
    private int[] shakespearePrizes = new int[] { 150000, 150000, 150000, 150000, 200000, 200000, 250000, 350000, 1000000 };

    public bool autoShowWindowAfterReset = false;
    /// <summary>
    /// One row per chest; the window reads this same array through its own property. LoadData
    /// copies prizes[i] into each row, so every prize table needs at least nine entries.
    /// </summary>
    public int[][] dailyTreasureOddsPrizes = new int[][]{
                                                             new int[]{ 0, 0 },
                                                             new int[]{ 0, 0 },
                                                             new int[]{ 0, 0 }, 
                                                             new int[]{ 0, 0 }, 
                                                             new int[]{ 0, 0 },
                                                             new int[]{ 0, 0 },
                                                             new int[]{ 0, 0 }, 
                                                             new int[]{ 0, 0 }, 
                                                             new int[]{ 0, 0 }
                                                         };

    /// <summary>
    /// Prices shown when GetChancePacks finds no matching special package; prices that are found
    /// overwrite these entries in place.
    /// </summary>
    private string[] chancePackPrices = new string[] { "0.99", "2.99", "7.99" };
    private int numChances;
    private DateTime lastResetTime;
    /// <summary>
    /// The free chance: 1 while unused and 0 once spent. It is stored in PlayerPrefs, not in player
    /// properties.
    /// </summary>
    private int oneFreeCollect;
    private TimeSpan remaining;
    private bool hasReset = false;
    private bool dataLoaded = false;

    public bool sendClubPoints = false;

    private CarouselRecycler carouselRecycler;

    private bool hasShown = false;
    private bool initialized = false;

    /// <summary>
    /// Looked up in the scene on first access and then cached; if none exists it logs a warning and
    /// returns null, and the next access repeats the lookup.
    /// </summary>
    public static DailyTreasureManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DailyTreasureManager>();
                if (_instance == null)
                {
                    Debug.LogWarning("DailyTreasureManager is not present in " + Application.loadedLevelName);
                }
            }
            return _instance;
        }
    }
    // True for the main daily reset game
    // False for a backup IMP game there is only one of
    public static bool GameIsDailyTreasure
    {
        get
        {
            if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsRomance) return true;
            return false;
        }
    }

    // True if this game has treasure or daily reset windows associated with it.
    // This can lock the game from displaying certain notifications or windows if
    // the user has chances.
    public static bool GameHasTreasures
    {
        get
        {
            if (GameIsDailyTreasure) return true;
            if (SlotsApp.getGame() == SlotsApp.GameNames.Shakespeare) return true;
            if (SlotsApp.getGame() == SlotsApp.GameNames.PharaohsPlunder) return true;
            return false;
        }
    }

    /// <summary>
    /// False whenever a BonusCollect singleton exists, in which case QueShowWindow does not show
    /// the network bonus.
    /// </summary>
    public static bool LinkMoreGamesToThis
    {
        get
        {
            if (MonoSingleton<BonusCollect>.Instance != null)
                return false;
            return true;
        }
    }

    public string TimerMessage
    {
        get
        {
            // Hours is the span's hour part without days, and minutes and seconds are padded: 1 h
            // 5 min 3 s shows as 1:05:03.
            return remaining.Hours.ToString() + ":" + remaining.Minutes.ToString("00") + ":" + remaining.Seconds.ToString("00");
        }
    }

    public static int NumChancesStatic
    {
        get
        {
            // Reads the stored values directly, so it works before LoadData; a missing PlayerPrefs
            // key counts as an unused free chance.
            return App.Player.Properties.treasure_chances + PlayerPrefs.GetInt(ONE_FREE_KEY, 1);
        }
    }

    public int NumChances
    {
        get
        {
            // Purchased chances plus the free one; meaningful only after LoadData has run.
            return numChances + oneFreeCollect;
        }
    }

    /// <summary>
    /// Set by SendTimeReset and cleared by the window's DailyReset, so a window that was closed at
    /// reset time still restores its slot order when it is next shown.
    /// </summary>
    public bool ResetToggle { get; set; }

    public int ChestRemainingCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < dailyTreasureOddsPrizes.Length; i++)
            {
                // 0 is a chest that is still closed
                if (dailyTreasureOddsPrizes[i][1] == 0)
                    count++;
            }
            return count;
        }
    }

    private void Awake()
    {
        // Copies the inspector value into the static field before anything reads it.
        HoursUntilReset = hoursTillReset;

        NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");

        CarouselRecycler.RegisterForCarousel += OnCarouselRegister;
    }

    private void OnCarouselRegister(CarouselRecycler carouselInstance)
    {
        // Unsubscribes on the first registration whatever its ID, so only the first carousel to
        // register can be kept.
        CarouselRecycler.RegisterForCarousel -= OnCarouselRegister;

        if (carouselInstance.carouselID == "default")
        {
            carouselRecycler = carouselInstance;
        }
    }

    private void OnDataReady()
    {
        dataLoaded = true;

        LoadData();

        // Negative when the reset is already overdue; UpdateLogic then performs the reset on its
        // next pass.
        remaining = lastResetTime.AddHours(hoursTillReset) - DateTime.UtcNow;

        // Shows the window at most once per manager lifetime, and only in a scene whose name
        // contains Menu, with a chance left and a closed chest.
        if (NumChances >= 1 && Application.loadedLevelName.Contains("Menu") && !hasShown && Instance.ChestRemainingCount > 0)
        {
            QueShowWindow();
            hasShown = true;
        }
    }

    private void OnEnable()
    {
        Register();
    }

    // Anything that requires the load status can be put here
    protected override void UpdateLogic()
    {
        if (dataLoaded)
        {
            remaining = lastResetTime.AddHours(hoursTillReset) - DateTime.UtcNow;

            // Example: with the last reset at 08:00 UTC and 24 hours, the reset fires on the first
            // pass at or after 08:00 the next day.
            if ((DateTime.UtcNow - lastResetTime).TotalHours >= hoursTillReset)
            {
                Reset();
            }
        }

        // For testing only
        if (Input.GetKeyDown("0") && Application.isEditor)
        {
            Reset();
        }
    }

    private void OnDisable()
    {
        Unregister();
    }

    private void OnDestroy()
    {
        Unregister();
        CarouselRecycler.RegisterForCarousel -= OnCarouselRegister;
        NotificationCenter.DefaultCenter.RemoveObserver(this, "OnDataReady");
    }

    /// <summary>
    /// Prizes stay where they are and only the open flags clear. State is saved before listeners
    /// are notified, so a window that reloads on the event reads the reset state.
    /// </summary>
    private void Reset()
    {
        lastResetTime = DateTime.UtcNow;

        for (int i = 0; i < dailyTreasureOddsPrizes.Length; i++)
        {
            dailyTreasureOddsPrizes[i][1] = 0;
        }

        oneFreeCollect = 1;

        SaveInfoToPlayerData();
        SendTimeReset();

        // Kept so OnRecyclerReady can show the window later if the carousel was not ready at reset
        // time.
        hasReset = true;

        // this line is for those that do not have carousel.
        if (carouselRecycler == null)
        {
            if (autoShowWindowAfterReset)
            {
                Instance.QueShowWindow();
            }
        }

            // this line is for those with carousel.
        else if (autoShowWindowAfterReset && carouselRecycler.IsReady)
        {
            Instance.QueShowWindow();
        }

        sendClubPoints = true;
        DoPushNotifications();
    }

    private void SendTimeReset()
    {
        ResetToggle = true;
        this.gameObject.DispatchEvent("DailyTreasureTimeReset");
    }

    private void SendUpdateChanceUI()
    {
        this.gameObject.DispatchEvent("DailyTreasureUpdateChanceUI");
    }

    // Listens for the carousel becoming ready
    void Register()
    {
        CarouselRecycler.OnRecyclerReady += OnRecyclerReady;
    }

    void Unregister()
    {
        CarouselRecycler.OnRecyclerReady -= OnRecyclerReady;
    }

    /// <summary>
    /// Returns the field array itself, which always has three entries, so window labels past the
    /// third show sold out.
    /// </summary>
    public string[] GetChancePacks()
    {
        List<Dictionary<string, object>> allSpecialPackages = PackagesManager.GetSpecialPackages();

        for (int i = 0; i < allSpecialPackages.Count; i++)
        {
            Dictionary<string, object> pack = allSpecialPackages[i];

            if (pack["id"].ToString() == "_chest1")
            {
                chancePackPrices[0] = pack["sale_price"].ToString();
                continue;
            }

            if (pack["id"].ToString() == "_chest2")
            {
                chancePackPrices[1] = pack["sale_price"].ToString();
                continue;
            }

            if (pack["id"].ToString() == "_chest3")
            {
                chancePackPrices[2] = pack["sale_price"].ToString();
                continue;
            }
        }

        return chancePackPrices;
    }

    /// <summary>
    /// Returns the first store package whose ID contains the substring, or null when none does.
    /// </summary>
    private string FindPurchasePack(string substr)
    {
        foreach (string p in App.StoreConfig.PurchasePackages)
        {
            if (p.Contains(substr))
                return p;
        }

        return null;
    }

    private void Purchase(string packId)
    {
        App.Purchases.Purchase(packId);
    }

    public void BuyItemOne()
    {
        Purchase(FindPurchasePack("chest1"));
    }

    public void BuyItemTwo()
    {
        Purchase(FindPurchasePack("chest2"));
    }

    public void BuyItemThree()
    {
        Purchase(FindPurchasePack("chest3"));
    }

    public void PurchasedChance(int index)
    {
        // Maps a pack index to chances: 3 gives 8, 2 gives 3, and any other value gives 1.
        AddChances(index == 3 ? 8 : index == 2 ? 3 : 1);
    }

    public void AddChances(int chances)
    {
        // Loads first so the addition builds on the stored count and the save below writes real
        // state.
        if (!initialized)
        {
            LoadData();
        }

        numChances += chances;
        SaveInfoToPlayerData();
        SendUpdateChanceUI();
    }

    /// <summary>
    /// Counts rows whose state is 0 or below; the window plays the shuffle only when this is more
    /// than one.
    /// </summary>
    public int NumClosedChests()
    {
        int count = 0;
        for (int i = 0; i < dailyTreasureOddsPrizes.Length; i++)
        {
            if (dailyTreasureOddsPrizes[i][1] <= 0)
            {
                count++;
            }
        }

        return count;
    }

    public void ConsumeChest(int index)
    {
        // The free chance is spent before any purchased one.
        if (oneFreeCollect > 0)
        {
            oneFreeCollect = 0;
        }
        else
        {
            numChances--;
        }

        // index is the prize-table row, not the grid slot.
        dailyTreasureOddsPrizes[index][1] = 1;
        SendUpdateChanceUI();
    }

    public int[] GetTreasurePrizes()
    {
        if (SlotsApp.getGame() == SlotsApp.GameNames.Shakespeare) {
            return shakespearePrizes;
        }

        return defaultPrizes;
    }

    public int GetHighestPrize()
    {
        if (SlotsApp.getGame() == SlotsApp.GameNames.Shakespeare) {
            return shakespearePrizes[shakespearePrizes.Length - 1];
        }

        return defaultPrizes[defaultPrizes.Length - 1];
    }

    public static TimeSpan GetTimeUntilNextTreasure()
    {
        // Uses the stored last_treasure and the static hours, so it works without loading data.
        return App.Player.Properties.last_treasure.AddHours(HoursUntilReset) - DateTime.UtcNow;
    }

    public void LoadData()
    {
        oneFreeCollect = PlayerPrefs.GetInt(ONE_FREE_KEY, 1);

        lastResetTime = App.Player.Properties.last_treasure;
        numChances = App.Player.Properties.treasure_chances;

        IList chestValues = App.Player.Properties.chest_values;
        IList chestStates = App.Player.Properties.chest_states;

        // this means that is new player or player with whipe state
        if (chestValues.Count == 0 || (int) chestValues[0] <= 0)
        {
            int[] prizes = GetTreasurePrizes();
            // reload dailyTreasure from defaults
            for (int i = 0; i < dailyTreasureOddsPrizes.Length; i++)
            {
                dailyTreasureOddsPrizes[i][0] = prizes[i];
                dailyTreasureOddsPrizes[i][1] = 0;
            }
        }
        else
        {
            // The saved lists must hold at least one entry per row.
            for (int i = 0; i < dailyTreasureOddsPrizes.Length; i++)
            {
                dailyTreasureOddsPrizes[i][0] = ((int) chestValues[i]);
                dailyTreasureOddsPrizes[i][1] = ((int) chestStates[i]);
            }
        }

        initialized = true;
    }

    public void SaveInfoToPlayerData()
    {
        PlayerPrefs.SetInt(ONE_FREE_KEY, oneFreeCollect);

        List<int> chestValues = new List<int>();
        List<int> chestStates = new List<int>();

        for (int i = 0; i < dailyTreasureOddsPrizes.Length; i++)
        {
            chestValues.Add(dailyTreasureOddsPrizes[i][0]);
            chestStates.Add(dailyTreasureOddsPrizes[i][1]);
        }

        // Values and states are stored as parallel arrays in row order, the same order LoadData
        // reads them back in.
        App.Player.Properties.SaveTreasures(lastResetTime, numChances, chestValues.ToArray(), chestStates.ToArray());
        App.Player.SaveState();
    }

    private void OnRecyclerReady(string id)
    {
        // Shows the window only if a reset happened while no carousel was ready; QueShowWindow
        // clears the flag.
        if (hasReset)
        {
            QueShowWindow();
        }
    }

    public void QueShowWindow()
    {
        hasReset = false;

        // A queued window goes through the popup manager by priority; otherwise the window is
        // found and activated directly.
        if (queueTheWindow)
        {
            ConnectionlessPopupManager.EnableWindow<DailyTreasureWindow>(Priority.Normal);
        }
        else
        {
            Component window = ConnectionlessPopupManager.GetWindow<DailyTreasureWindow>();
            NGUITools.SetActive(window.gameObject, true);
        }

        if (null != MoreGamesBonusManager.Instance && LinkMoreGamesToThis && MoreGamesBonusManager.CanCollect)
        {
            MoreGamesBonusManager.Instance.ShowNetworkBonus();
        }
    }

    private void DoPushNotifications()
    {
        try
        {
            // Replaces pending bonus notifications with two new ones, one for the next periodic
            // bonus and one a day later, each five seconds late. A failure in the plugin is logged
            // and does not stop the reset.
            LocalNotificationsPlugin.KillNotification(NotificationType.BONUS_CREDITS);
            LocalNotificationsPlugin.PostNotification(NotificationType.BONUS_CREDITS, DateTime.UtcNow.AddSeconds(Economy.getPeriodicIntervalSeconds() + 5)); // start counting when we can get next bonus, +5 secs just in case

            int daily_push_seconds = 86400; // 24 hr
            LocalNotificationsPlugin.PostNotification(NotificationType.BONUS_CREDITS, DateTime.UtcNow.AddSeconds(daily_push_seconds + 5)); // start counting now, +5 secs just in case
        }
        catch (Exception ex)
        {
            Debug.LogError("Exception while collecting credits: " + ex.Message + ", " + ex.StackTrace);
        }
    }
}
