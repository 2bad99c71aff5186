using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class acts as a blanket for all important user interface, related to the store window
/// (or full screen store).
/// 
/// Coupon Queuing picks the first four packages after the cheapest package they've exceeded, no matter if they've exceeded it by alot, or not much.
/// 
/// Note that vip is in the user's profile. It's automatically in the instance of App.Player.
/// 
/// </summary>
public class StoreViewUI : MonoSingleton<StoreViewUI>
{
    //All the different windows!
    [SerializeField]
    private CouponDisplay CurrentCouponDisplay;

    [SerializeField]
    private StoreReceiptQueue storeReceiptQueue;

    [SerializeField]
    private StoreClubReceiptDisplay clubPointsReceipt;

    [SerializeField]
    private BonusImpulseWindow vipUpsell;

    [SerializeField]
    private GameObject purchaseFailedMessage;

    [SerializeField]
    private GameObject OutOfCreditsMessageWindow;

    [SerializeField]
    private GameObject WatchVideosWindow;

    [SerializeField]
    private GeneralStoreMessagePopup MessagePopup;
    //---
    
    [SerializeField]
    private Camera StoreCamera;

    [SerializeField]
    private StoreTabs storeTabs;

    //A reference to all the windows as a group
    [SerializeField]
    private GameObject storeWindow;

    public ScratchCard scratchCard;

    [SerializeField]
    private CameraOperator camOperator;

    [SerializeField]
    private ExternalStoreWindowControl externalWindowControl;

    public UIAtlas StoreAtlas;
    private CameraOperator _StoreCameraOperator;

    /// <summary>
    /// The camera operator is looked up once and then cached.
    /// </summary>
    private CameraOperator StoreCameraOperator
    {
        get
        {
            if(null == _StoreCameraOperator)
            {
                _StoreCameraOperator = StoreCamera.GetComponent<CameraOperator>();
            }
            return _StoreCameraOperator;
        }
    }

    public void UpdatePackages()
    {

    }

    public GameObject GetCouponWindow()
    {
        return CurrentCouponDisplay.gameObject;
    }

    public bool StoreCameraActive()
    {
        return StoreCamera.gameObject.activeInHierarchy;
    }

    public void ShowNewCoupon(pririto.storage.utils.Coupon coupon)
    {
        if (coupon == null)
        {
            return;
        }

        Debug.Log("CCCCOUPON! " + coupon);
        // The main store UI is hidden so the coupon shows alone over the store background.
        ShowStoreWindowUI(false);
        EnableStoreCamera();

        CurrentCouponDisplay.Show(coupon);
    }

    public void OpenCoupon()
    {
        pririto.storage.utils.Coupon coupon = CouponsHandler.Instance.GetBestCoupon();
        if (coupon != null)
        {
            CurrentCouponDisplay.Show(coupon);
        }
    }

    private void EnableStoreCamera()
    {
        // Camera turn-on and orientation handling run only when the camera is off. The
        // OnStoreOpened notification is posted on every call.
        if (!StoreCameraActive())
        {
            //include camera blur fix
            camOperator.TurnOn();
            NGUITools.SetActive(StoreCamera.gameObject, true);

            if (UISavedLayoutsManager.Instance != null)
            {
                if (UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait)
                {
                    // A portrait layout is switched to landscape whenever the store camera is
                    // turned on.
                    Screen.orientation = ScreenOrientation.Landscape;
                    UISavedLayoutsManager.Instance.ToggleLayouts(UISavedLayoutType.Landscape);
                }
                else
                {
                    if (Screen.orientation == ScreenOrientation.Landscape)
                    {
                        // An existing landscape orientation is pinned, so it stays fixed while the
                        // store is up.
                        Screen.orientation = ScreenOrientation.Landscape;
                    }
                    else if (Screen.orientation == ScreenOrientation.LandscapeRight)
                    {
                        Screen.orientation = ScreenOrientation.LandscapeRight;
                    }
                }
            }
        }

        NotifyStoreOpened();
    }

    /// <summary>
    /// Opens the store and shows a specific tab.
    /// An optional parameter specifies an amount desired to show in the store
    /// </summary>
    public void OpenStore(Consumable tab = Consumable.credits)
    {
        EnableStoreCamera();
        
        ShowStoreWindowUI(true);

        storeTabs.SwitchToTab(tab);
    }

    private void NotifyStoreOpened()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "OnStoreOpened");
    }

    /// <summary>
    /// Closes the store and performs some logic.
    /// </summary>
    public void CloseStore()
    {
        // Includes orientation test
        if (!StoreCameraOperator.TurnOff())
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnStoreClose");
        
        if (UISavedLayoutsManager.Instance != null)
        {
            // Autorotation is restored only where UISavedLayoutsManager exists, matching where
            // EnableStoreCamera changed orientation.
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
    }

    private void Start()
    {
        // Initialize camera settings
        StoreCameraOperator.TurnOffImmediate();

        ShowStoreWindowUI(false);
        NGUITools.SetActive(StoreCamera.gameObject, false);
    }

    private void CheckToShowCoupon()
    {
        if (App.Player.Coupons.Count <= 0)
        {
            return;
        }
            
        pririto.storage.utils.Coupon coupon = App.Player.Coupons.FirstOrDefault<pririto.storage.utils.Coupon>();
        // A coupon is shown only when no store window is current or queued. Otherwise the coupon
        // display is closed.
        if (coupon != null && StoreWindowManager.Instance.GetQueuedWindowCount() < 1)
        {
            Debug.Log("-= SHOW COUPON =-");
            CurrentCouponDisplay.Show(coupon);
        }
        else
        {
            CurrentCouponDisplay.CloseWindow(null);
        }
    }

    /// <summary>
    /// Potential sub system for Store, will allow a thing window be external to the Store Prefab itself, yet still
    /// be managed by the Store UI scheme
    /// </summary>
    public void QueueWindow(GameObject originalWindow)
    {
        // A duplicate of the external window is queued, not the passed object itself.
        GameObject duplicate = externalWindowControl.GetDuplicateWindow(originalWindow);
        EnableStoreCamera();

        StoreWindowManager.Instance.Add(duplicate);
    }

    /// <summary>
    /// In the time that we have one or more windows being displayed in the store, remove the store window UI and draw the background 3D image with no UI
    /// </summary>
    public void ShowStoreWindowUI(bool isActive)
    {
        // Skips NGUITools.SetActive when the window is already in the requested state.
        if (storeWindow.activeSelf == isActive)
        {
            return;
        }

        NGUITools.SetActive(storeWindow, isActive);
    }

    public void ShowNotification(string message, PromptType prompt = PromptType.None, bool messageIsLocalizationKey = false)
    {
        EnableStoreCamera();

        MessagePopup.Setup(message, prompt, messageIsLocalizationKey);
        StoreWindowManager.Instance.Add(MessagePopup.gameObject);
    }

    public void ShowWatchVideosWindow()
    {
        EnableStoreCamera();
        StoreWindowManager.Instance.Add(WatchVideosWindow);
    }

    public void ShowOutOfCredits()
    {
        EnableStoreCamera();
        StoreWindowManager.Instance.Add(OutOfCreditsMessageWindow);
    }

    public void ShowPurchaseFailed()
    {
        EnableStoreCamera();
        StoreWindowManager.Instance.Add(purchaseFailedMessage);
    }

    public void ShowReceipts(PurchaseModel purchased)
    {
        if(purchased == null)
        {
            Debug.Log("purchased is null");
            return;
        }

        if(purchased.EasyAmountsList == null)
            Debug.Log("easy list is null");

        ShowReceipts(purchased.EasyAmountsList);
    }

    public void ShowReceipts(List<ConsumableAmountPair> ezAmounts)
    {
        //The amount of windows are determined not by how many unique receipt tiers are listed, but by how many unique receipt window prefabs the design has.
        //In our example, there are four, but not all are used at any one time.
        if (ezAmounts.Count <= 0)
        {
            return;
        }

        EnableStoreCamera();

        storeReceiptQueue.ShowStoreReceipts(ezAmounts);
    }

    public void ShowClubPointsGained(int amount)
    {
        clubPointsReceipt.ShowPointsGained(amount);
    }

    public void ShowScratchCard(PurchaseModel purchase, ScratchCardType scratchCardType)
    {
        scratchCard.SetUpScratcher(purchase, scratchCardType);
        // Unlike the other windows, this does not turn on the store camera. It is queued on the
        // assumption that the store is already open.
        StoreWindowManager.Instance.Add(scratchCard.gameObject);
    }
    
    public void ShowVipWindow()
    {
        EnableStoreCamera();
        StoreWindowManager.Instance.Add(vipUpsell.gameObject);
    }


    [SerializeField]
    public ConsumableAmountPair[] testStoreReceipts;
    public void OpenStoreReceiptTest()
    {
        List<ConsumableAmountPair> receipts = new List<ConsumableAmountPair>();
        for (int i = 0; i < testStoreReceipts.Length; i++)
        {
            ConsumableAmountPair cap = testStoreReceipts[i];
            // Test receipts get values 0, 1000, 2000 and so on, by index.
            cap.Value = i * 1000;
            receipts.Add(cap);
        }

        storeReceiptQueue.ShowStoreReceipts(receipts);
    }

    /// <summary>
    /// Hits the store tabs element, which triggers an update across all packages, to the store.
    /// </summary>
    public void RefreshTabs()
    {
        storeTabs.RefreshTabContents();
    }
}
