/*
 * Registers for the OnDataReady notification. When it arrives and the VIDEO BUTTON feature is
 * unlocked, the child is shown only if video rewards are available.
 */
using UnityEngine;

public class EnableBasedOnVideosAvailable : MonoBehaviour {

    [SerializeField]
    GameObject childToEnableDisable;

    void Awake()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
    }

    void OnDataReady()
    {
        if(FeatureLocker.IsFeatureUnlocked("VIDEO BUTTON", 5))
        {
            NGUITools.SetActive(childToEnableDisable, AdsWrapper.VideoRewardsAvailable());
        }
    }
}
