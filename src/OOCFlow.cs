using UnityEngine;

/// <summary>
/// Runs the out-of-credits sequence: Show opens the out-of-credits message, and when the store
/// closes without a credit gain it queues the follow-up prompts.
/// </summary>
public class OOCFlow : MonoBehaviour {
    public const string WhaleFlow        = "WhaleFlow";
    public const string PurchaserFlow    = "PurchaserFlow";
    public const string NonPurchaserFlow = "NonPurchaserFlow";

    // Hackish stuff.
    bool ShowAd;
    bool showDisplayAd;
    bool OOCFlowWaitingForStoreClose; // already showed the OOC messsage
    decimal initialPlayerAmount; // To know if the user actually bought a package or just closed the store.

    [SerializeField] private bool logDebug;
    public bool ShowDisplayAd { get { return showDisplayAd; }}

	private static OOCFlow instance;

    public static OOCFlow Instance {
        get {
            if(instance == null){
                instance = FindObjectOfType<OOCFlow>();
            }
            return instance;
        }
    }

	private bool showing = false;

	void Awake() {
		NotificationCenter.DefaultCenter.AddObserver(this, Kernel.Notifications.OnStoreClose);
	}



	// This method will know when to callback once the store is closed... 
	// They could have opened the store from any other place like the main menu.
	public static void Show() {
		// Repeated calls are ignored until the flow ends in OnStoreClose, in CancelFlow or by the
		// consolation path below.
		if ( Instance.showing ) {
			return;
		}
		Instance.showing = true;

		// When a consolation award shows, the rest of the flow is skipped and showing is reset so
		// a later Show can run.
		if ( ConsolationAward.TryShowConsolation() ) {
			if ( Instance.logDebug ) {
				Debug.LogError( "CS: Purchaser is Whale with consolation. Aborting." );
			} else {
				Debug.Log( "CS: Purchaser is Whale with consolation. Aborting." );
			}
			Instance.showing = false;
			return;
		}
		
		ConnectionlessPopupManager.EnableWindow<OutOfCreditsMessage>(Priority.Normal, true);
		if( null == Instance ) return;
		
		// Credits are recorded here so that OnStoreClose can tell a purchase apart from a plain
		// close.
		Instance.initialPlayerAmount = App.Player.credits;

		string flowToShow = FlowToShow();
		if ( Instance.logDebug ) {
			Debug.LogError( "CS: FLOW TO SHOW= " + flowToShow );
		} else {
			Debug.Log( "CS: FLOW TO SHOW= " + flowToShow );
		}

		if (flowToShow == NonPurchaserFlow) {
			// The ad is only flagged here; DisplayAd shows it later, after the bonus prompts.
			Instance.showDisplayAd = true;
		}

		Instance.OOCFlowWaitingForStoreClose = true;
	}



	private void OnStoreClose() {
		// Any credit gain since Show counts as a purchase and cancels the rest of the flow. For
		// example, 500 before and 2,500 after means a purchase was made.
		if (App.Player.credits > initialPlayerAmount) {
			this.CancelFlow(); 
			return;
		}

	    // The store can be closed from anywhere; the prompts appear only when this flow opened the
	    // out-of-credits message.
	    if(OOCFlowWaitingForStoreClose){
			if ( logDebug ) {
				Debug.LogError( "CS: Showing network bonus prompt" );
			} else {
				Debug.Log( "CS: Showing network bonus prompt" );
			}

	        if (MoreGamesBonusManager.CanShowMoreGames) {
	            ConnectionlessPopupManager.EnableWindow<NetworkBonusPrompt>(Priority.OOCFlow, true);
	        }

			if ( logDebug ) {
				Debug.LogError( "CS: Showing bonus collect reminder popup" );
			} else {
				Debug.Log( "CS: Showing bonus collect reminder popup" );
			}

	        ConnectionlessPopupManager.EnableWindow<BonusCollectCountdown>(Priority.Blocking, true);
	        OOCFlowWaitingForStoreClose = false;
	    }
	    // Reset even when no flow was waiting, so the next out-of-credits event can start a new
	    // flow.
	    this.showing = false;
    }



    // The ad displays after the bonus flow appears.  //
    public void DisplayAd ( ) {
		if ( logDebug ) {
			Debug.LogError( "CS: ON STORE CLOSE OOC showDisplayAd=" + showDisplayAd + " !IsPurchaser()=" + !AdsWrapper.IsPurchaser() );
		} else {
			Debug.Log( "CS: ON STORE CLOSE OOC showDisplayAd=" + showDisplayAd + " !IsPurchaser()=" + !AdsWrapper.IsPurchaser() );
		}

        // The flag is cleared before the ad is shown, so each flow shows at most one ad.
        if (showDisplayAd && !AdsWrapper.IsPurchaser()) {
            showDisplayAd = false;

    		if ( logDebug ) {
                Debug.LogError("CS: Showing an ad!");
            } else {
                Debug.Log("CS: Showing an ad!");
            }
            AdsWrapper.ShowInterstitial(InterstitialContext.OOCFLOW);
        }
    }



	public void CancelFlow(){
        showDisplayAd = false;
        OOCFlowWaitingForStoreClose = false;
        showing = false;
	}
    
    
    
	/// <summary>
	/// Only a non-purchaser who has exhausted all FTB coupons gets the non-purchaser flow; everyone
	/// else, whales included, gets the purchaser flow.
	/// </summary>
	public static string FlowToShow () {
		//Order of flowcharts to follow.
		//Condition 1 - Non Purchaser who has exhausted all FTB coupons
		if ( CouponsHandler.Instance.HasExpiredAllFTBCoupons && !AdsWrapper.IsPurchaser() ) {
			return NonPurchaserFlow;
		}
		//Condition 2 - General Flow - Whales + anything that is not the above point
		return PurchaserFlow;
	}
    
    
    
    /// <summary>
    /// Returns 0 on the first call even though 1 is stored, and the stored count afterwards, so the
    /// return lags the saved value by one only on the first call.
    /// </summary>
    private int IncrementTimesOOC () {
        int amount = 0;
        if (PlayerPrefs.HasKey("times_ooc")) {
            amount = PlayerPrefs.GetInt("times_ooc");
            amount ++;
            PlayerPrefs.SetInt("times_ooc", amount);
        } else {
            PlayerPrefs.SetInt("times_ooc", 1); // This is the first time!
        }
        PlayerPrefs.Save();
        return amount;
    }
}
