using UnityEngine;
using Newtonsoft.Json.Linq;
using pririto.storage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StoreController : MonoSingleton<StoreController>
{
    public const string FREE_PACKAGE_ID = "FREE_PACKAGE_1";
    
    #region Field deceleration

    [Tooltip("Turn on extended debug log information, and enable the many hotkeys (Q W E R T Y U I O P)")]
    [SerializeField]
    protected bool debug = false;

    /// <summary>
    /// Floor for the LAST_PURCHASE price target. A last purchase of 4.99 still centres the list on
    /// 19.99, because the target is Mathf.Max(4.99, 19.99).
    /// </summary>
    private static float minimumPreferredPurchase = 19.99f;

    private bool ShowCouponAfterOOC = false;
    private bool ShowBuyWindowAfterOOC = false;
    #endregion

    #region Properties
    /// <summary>
    /// When no StoreController exists yet, debug logging is treated as on.
    /// </summary>
    public static bool LogDebug
    {
        get
        {
            if (StoreController.Instance == null)
            {
                return true;
            }
            else
            {
                return StoreController.Instance.debug;
            }
        }
    }

    public static bool ShouldShowFreeItem 
    { 
        get
        {
            // The free item is offered only while the player has no purchase total and the
            // "player_got_free_item" pref is below 1. RedeemFreePackage sets that pref to 1.
            return App.Player.TotalPurchase <= 0f && PlayerPrefs.GetInt("player_got_free_item", 0) < 1;
        }
    }
    #endregion

    #region Public functions

    /// <summary>
    /// Forces the store to update, deferring to its UI counterpart
    /// </summary>
    public void UpdateStore()
    {
        StoreViewUI.Instance.RefreshTabs();
    }

    /// <summary>
    /// Show the buy window interface
    /// </summary>
    public void ShowBuyWindow(Consumable tab = Consumable.credits)
    {
        StoreViewUI.Instance.OpenStore(tab);
    }

    /// <summary>
    /// Tries to show a coupon through the UI interface
    /// </summary>
    public void TryToShowCoupon()
    {
        if (ShouldShowFreeItem)
        {
            return;
        }

        pririto.storage.utils.Coupon bestCoupon = CouponsHandler.Instance.GetBestCoupon();
        if (bestCoupon != null)
        {
            StoreViewUI.Instance.ShowNewCoupon(bestCoupon);
        }
    }

    /// <summary>
    /// Tries to show a specific coupon through the UI interface
    /// </summary>
    public void ShowCoupon(pririto.storage.utils.Coupon coup)
    {
        StoreViewUI.Instance.ShowNewCoupon(coup);
    }

    /// <summary>
    /// For when the player doesn't have enough credits to proceed with whatever interaction
    /// </summary>
    public void ShowOutOfCreditsMessage(bool showCouponAfter = false, bool showBuyWindowAfter = false)
    {
        StoreViewUI.Instance.ShowOutOfCredits();
        ShowCouponAfterOOC = showCouponAfter;
        ShowBuyWindowAfterOOC = showBuyWindowAfter;
    }

    /// <summary>
    /// Handles the event of resuming the game state after the slot's mini-store message closes. Issues coming and going to the coupon systems, and opening the original store
    /// </summary>
    public void ResumeAfterOutOfCredits()
    {
        if (ShowCouponAfterOOC)
        {
            TryToShowCoupon();
        }
        if (ShowBuyWindowAfterOOC)
        {
            ShowBuyWindow(Consumable.credits);
        }

        ShowCouponAfterOOC = false;
        ShowBuyWindowAfterOOC = false;
    }

    /// <summary>
    /// Pops up a notification in the store, to give the player feedback when an action is rendered not doable in store/in-slots
    /// </summary>
    public void ShowNotification(string message, PromptType prompt = PromptType.None, bool messageIsLocalizationKey = false)
    {
        StoreViewUI.Instance.ShowNotification(message, prompt, messageIsLocalizationKey);
    }

    public void ShowWatchVideosWindow()
    {
        StoreViewUI.Instance.ShowWatchVideosWindow();
    }

    public void ShowVipWindow()
    {
        StoreViewUI.Instance.ShowVipWindow();
    }
    #endregion
    #region Handlers from native purchase service
    /// <summary>
    /// Handles the event of a purchase failing
    /// </summary>
    public static void HandlePurchaseFailed(NativePurchase p)
    {
        StoreViewUI.Instance.ShowPurchaseFailed();
    }

    /// <summary>
    /// Handles the event of a purchase being finished by the native purchase service
    /// </summary>
    public static void HandlePurchased(PurchaseModel p)
    {
        if (LogDebug)
        {
            FileUtils.DebugLog("StoreController::HandlePurchased");
        }

        // In the editor the purchase is handled one second later, through a coroutine on the
        // instance. On device it is handled at once.
        if (Application.isEditor)
        {
            StoreController.Instance.StartCoroutine(StoreController.Instance.WaitAndDoHandlePurchase(p));
        }
        else
        {
            StoreController.Instance.DoHandlePurchase(p);
        }
    }

    /// <summary>
    /// Gives a human intermission before and giving back credits, so the animation is more emphasized.
    /// </summary>
    IEnumerator WaitAndDoHandlePurchase(PurchaseModel p)
    {
        yield return new WaitForSeconds(1f);
        DoHandlePurchase(p);
    }

    /// <summary>
    /// Handles the actual response-act of receiving credits
    /// </summary>
    private void DoHandlePurchase(PurchaseModel p)
    {
        //Hit the UI to update
        StoreViewUI.Instance.RefreshTabs();

        //Notify all interested parties that we have successfully purchased some items, or simply credits
        NotifyPurchaseCompleted();

        //The end user experience, whether it is scratching off a card or dropping spinning receipts
        DisplayReceipts(p);
    }

    /// <summary>
    /// Notifies interested parties of the fact that we have purchased some items
    /// </summary>
    private void NotifyPurchaseCompleted()
    {
        NotificationCenter.DefaultCenter.PostNotification(StoreController.Instance, "OnPurchaseCompleted");
    }
    #endregion

    /// <summary>
    /// Finds the most recent SKU bought by the user. This bypasses focusing on monetary size of package bought, instead focusing on the last item bought, such as a coupon or relative sums
    /// </summary>
    public PurchaseModel FindLastPurchase()
    {
        string maxItemPurchased = App.Player.MaxItemPurchased;
        // A MaxItemPurchased of a single space means there is nothing to look up, so null is
        // returned.
        if (maxItemPurchased == " ")
        {
            return null;
        }

        // Search Packages?
        JsonDictionary pack = PackagesManager.GetPackageById(maxItemPurchased);
        // Package definitions are searched before coupon definitions, so a package id wins over a
        // coupon with the same id.
        if ( pack != null )
        {
            return new PurchaseModel(pack);
        }

        // Search Coupons?
        pack = CouponsHandler.GetCouponDefinitionById(maxItemPurchased);
        if (pack != null)
        {
            return new PurchaseModel(pack);
        }

        //null string, not to be found anywhere
        return null;
    }

    /// <summary>
    /// Retrieves the package empty package representing the FREE_PACKAGE_1, which is served free to the user as a
    /// token for their first session.
    /// </summary>
    public PurchaseModel GetFreeNewUserPackage()
    {
        // Builds on the first credits package, so at least one credits package must exist. The
        // sale price is zeroed and the id replaced, while its credit amount is kept.
        PurchaseModel pm = TranslatePackages(Consumable.credits)[0];
        pm.SalePrice = 0;
        pm.Id = FREE_PACKAGE_ID;

        return pm;
    }

    /// <summary>
    /// A convenience method to pipe the free package into the pertinent systems, awarding the credits and checking for viability in purchase-related happenings.
    /// </summary>
    public void RedeemFreePackage(PurchaseModel freebie)
    {
        App.Player.AddCredits(freebie.Credits);
        // The flag is saved before the receipts are shown, so ShouldShowFreeItem is already false
        // for anything they trigger.
        PlayerPrefs.SetInt("player_got_free_item", 1);
        PlayerPrefs.Save();

        // Passed by ref, so the scratch card handler may change the model that the receipts then
        // display.
        ScratchCardHandler.Instance.ProcessPurchase(ref freebie);

        DisplayReceipts(freebie);

        ServerHandler.Instance.RequestDataFlush();
        StoreController.Instance.UpdateStore();
    }

    /// <summary>
    /// Retrieves the packages that will be displayed to the player.
    /// 
    /// numPackagesToGet specifies how many total packages we want returned to us.
    /// PackagePreference (when not NONE) specifies how we want to skew the packages retrieved based on some priority.
    /// </summary>
    public List<PurchaseModel> GetDisplayPurchases(Consumable con, int numPackagesToGet, PackagePreference preference = PackagePreference.NONE)
    {
        //Turn the inJson list, into a list of PurchaseModels, for easier consumption
        List<PurchaseModel> fullPackageList = TranslatePackages(con);
        List<PurchaseModel> returnList = new List<PurchaseModel>();

        // With PackagePreference.NONE the first packages are returned as they are.
        switch (preference)
        {
            case PackagePreference.NONE:
                returnList = fullPackageList.Take(numPackagesToGet).ToList();
                break;
            case PackagePreference.LAST_PURCHASE:
                // Example: a last price of 24.99 centres the list on the first package priced at
                // 24.99 or more.
                returnList = PullNearestPackagesFromList(fullPackageList, Mathf.Max(App.Player.LastPurchasePrice, minimumPreferredPurchase), numPackagesToGet);
                break;
            case PackagePreference.NEXT_VIP_LEVEL:
                ///We must only display the first four packages, which are always the cheapest (so it will work for VIPs of any level)
                if (!VipHandler.Instance.IsMaxLevel())
                {
                    // Example: 50.40 needed for the next level gives a target of 49.99, so a 49.99
                    // package can be chosen. The chosen package heads the range instead of being
                    // centred.
                    returnList = PullNearestPackagesFromList(fullPackageList, Mathf.Floor(VipHandler.Instance.AmountNeededForNextVIPLevel()) - 0.01f, numPackagesToGet, true);
                }
                else
                {
                    returnList = PullNearestPackagesFromList(fullPackageList, App.Player.LastPurchasePrice, numPackagesToGet);
                }
                break;
        }

        if (LogDebug)
        {
            string returner = string.Format("GetDisplayPackages({0}, {1}, {2}) returning [", con, numPackagesToGet, preference);
            foreach (PurchaseModel p in returnList)
            {
                returner += p.ToString();
            }
            returner += "]";
        }

        return returnList;
    }

    /// <summary>
    /// get nearest package to the amount of credits passed in
    /// </summary>
    public PurchaseModel GetNearestPackageToAmount(int credits)
    {
        List<PurchaseModel> packs = StoreController.TranslatePackages(Consumable.credits);
        
        // Takes the first package with at least the requested credits, which assumes packages are
        // ordered by credits ascending.
        PurchaseModel nearestPackage = packs.FirstOrDefault<PurchaseModel>((PurchaseModel p) => {
            return (p.Credits >= credits);
        } );
        
        if ( nearestPackage == null )
        {
            // When no package reaches the amount, the package with the smallest credit difference
            // is used. Aggregate needs a non-empty list.
            nearestPackage = packs.Aggregate( (x,y) => Math.Abs(x.Credits - credits) < Math.Abs(y.Credits - credits) ? x : y);
        }

        return nearestPackage;
    }

    /// <summary>
    /// Return package that was bought to the price target specified
    /// </summary>
    public PurchaseModel GetTargetPackageToPrice(Consumable consumable, float priceTarget)
    {
        List<PurchaseModel> packs = TranslatePackages(consumable);

        foreach(PurchaseModel pm in packs)
        {
            // Packages with a TargetSalePrice of 0 are skipped. The match is strict, so a target
            // equal to a package's TargetSalePrice moves on to the next package.
            if(pm.TargetSalePrice != 0f && priceTarget < pm.TargetSalePrice)
            {
                return pm;
            }
        }
        // If no package's target exceeds priceTarget, the last package is returned.
        return packs[packs.Count - 1];
    }

    /// <summary>
    /// Retrieves a custom set of packages, from the minimum amount of packages to display to the maximum amount.
    /// Use this to get a custom set of returned packages (For example, perhaps showing packages around a given priceTarget)
    /// </summary>
    public static List<PurchaseModel> GetNearestPackagesToPrice(Consumable consumable, float priceTarget, int numToReturn)
    {
        List<PurchaseModel> packs = TranslatePackages(consumable);

        return PullNearestPackagesFromList(packs, priceTarget, numToReturn);
    }

    /// <summary>
    /// Given a set range of acceptable packages (1-4, 2-5, etc), and a center, from the package collection given, 
    /// get the nearest package to the price targetted, and pull out (numToDisplay / 2 - 1) packages on either side
    /// then return that list of packages.
    /// 
    /// If preferredIsCheapestPackage is true, the nearest package will be returned at the beginning of the list, instead of the center
    /// </summary>
    private static List<PurchaseModel> PullNearestPackagesFromList(List<PurchaseModel> packageCollection, float priceTarget, int numToDisplay, bool preferredIsCheapestPackage = false)
    {
        //Grab the first package that exceeds the last price paid, or default to the most expensive if we were outmatched
        PurchaseModel preferredPackage = packageCollection.FirstOrDefault<PurchaseModel>((PurchaseModel p) =>
        {
            // Takes the first package priced at or above the target, so the collection is assumed
            // sorted by price ascending.
            return p.SalePrice >= priceTarget;
        });

        if (preferredPackage == null)
        {
            // Only reached when every package is below the target. It then picks the closest one,
            // which in a sorted list is the most expensive.
            preferredPackage = packageCollection.Aggregate((x, y) => Mathf.Abs(x.SalePrice - priceTarget) < Mathf.Abs(y.SalePrice - priceTarget) ? x : y);
        }

        if (LogDebug)
        {
            FileUtils.DebugLog(string.Format("Preferred package is {0}, requested high pos?={1}", preferredPackage, preferredIsCheapestPackage));
        }

        int preferredPos = packageCollection.IndexOf(preferredPackage);
        // The range taken starts at lowPos and ends at highPos, holding numToDisplay items.
        int highPos = preferredPos + ((numToDisplay - 1) / 2); //Truncates down
        int lowPos = preferredPos - (numToDisplay / 2);

        if (preferredIsCheapestPackage)
        {
            highPos = preferredPos + numToDisplay - 1;
            lowPos = preferredPos;
            if (LogDebug)
            {
                FileUtils.DebugLog("Setting positions for outpaced price targets.");
            }
        }

        // Example: 10 packages, 4 shown, preferred at index 9. That gives low 7 and high 10, which
        // shifts to low 6 and high 9, so indices 6 to 9 are returned.
        if (numToDisplay < packageCollection.Count)
        {
            while (lowPos < 0)
            {
                lowPos++;
                highPos++;
            }
            while (highPos >= packageCollection.Count)
            {
                lowPos--;
                highPos--;
            }
            if (LogDebug)
            {
                FileUtils.DebugLog("Range is now " + lowPos + ", " + highPos);
            }
            List<PurchaseModel> packageRange = packageCollection.GetRange(lowPos, numToDisplay);
            if (packageRange.Contains(preferredPackage))
            {
                packageRange.RemoveAt(packageRange.IndexOf(preferredPackage));
                // The preferred package is always moved to the end of the returned range.
                packageRange.Add(preferredPackage);
            }
            return packageRange;
        }
        else
        {
            if (LogDebug)
            {
                FileUtils.DebugLog("we want more packages than are available!");
            }
            // When asking for as many packages as exist or more, the full list comes back in its
            // original order, with no reordering.
            return packageCollection;
        }

    }
    /// <summary>
    /// An abstraction of the multi tiered receipt display methodology
    /// </summary>
    protected void DisplayReceipts(PurchaseModel purchased)
    {
        if (LogDebug)
        {
            FileUtils.DebugLog("StoreController::DisplayReceipts");
        }

        //End user knows the benefits that they received first and foremost, as opposed to getting lost in a maze of scratch cards, club spinners, or unique titles
        StoreViewUI.Instance.ShowReceipts(purchased);

        if (LogDebug)
        {
            FileUtils.DebugLog("StoreController::ShowClubsReceipt");
        }

        // Only show Clubs Points Display Receipt if purchase is not free
        if (purchased.ClubsApplied)
        {
            StoreViewUI.Instance.ShowClubPointsGained(purchased.ClubsContribution);
        }

        if (LogDebug)
        {
            FileUtils.DebugLog("StoreController::ShowVipWindow");
        }

        // The VIP upsell is queued after every purchase, including the free package.
        StoreViewUI.Instance.ShowVipWindow();

        if (purchased.ScratchCardAmount > 0)
        {
            // The scratch card is queued last, so it opens after the windows queued before it are
            // closed.
            StoreViewUI.Instance.ShowScratchCard(purchased, purchased.TypeOfScratchcard);
        }
    }

    /// <summary>
    /// Abstraction for creating a list of purchase models grabbed from a given consumable
    /// </summary>
    private static List<PurchaseModel> TranslatePackages(Consumable c)
    {
        if (StoreController.LogDebug)
        {
            FileUtils.DebugLog(string.Format("Grabbing locally stored packages. AL={0}", PackagesManager.GetMapOrLocalAssetsLoaded()));
        }
        IList packs = PackagesManager.GetPackages(c.ToString());
        if (packs == null)
        {
            FileUtils.DebugLog("ERROR: UNABLE TO GET PACKAGES!");
        }
        List<PurchaseModel> purchases = new List<PurchaseModel>();

        // Package order from PackagesManager is kept. The price searches above rely on that order.
        foreach (JsonDictionary d in packs)
        {
            PurchaseModel p = new PurchaseModel(d);
            purchases.Add(p);
        }

        return purchases;
    }
}
