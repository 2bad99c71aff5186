/*
 * Remembers why the store was opened and acts on it when the store closes. On close, an
 * out-of-credits context for a non-purchaser opens the watch-videos popup in out-of-credits mode.
 * Every close resets Context to NONE.
 */
using UnityEngine;

public class StoreClosedContextHandler : MonoSingleton<StoreClosedContextHandler>
{
    public StoreOpenedContext Context = StoreOpenedContext.NONE;

    
    void Awake()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, Kernel.Notifications.OnStoreClose);
    }

    void OnLevelWasLoaded()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, Kernel.Notifications.OnStoreClose);
    }

    private void OnStoreClose()
    {
        if (StoreController.LogDebug) {
            Debug.LogWarning("StoreClosedContextManager.OnStoreClose() ~~ Context:" + Context.ToString());
        }
      
        if (Context == StoreOpenedContext.OUT_OF_CREDITS && !AdsWrapper.IsPurchaser()) {
            EarnMoreWindow.SetContext(EarnMoreWindow.Context.OutOfCredits);
            ConnectionlessPopupManager.EnableWindow<WatchVideosPopupStandalone>(Priority.Blocking, true);
        }
    
        Context = StoreOpenedContext.NONE;
    }
}
