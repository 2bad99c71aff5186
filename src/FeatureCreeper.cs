/*
 * Shows or hides this GameObject by a named feature's unlock rules held in FeatureLocker, and can
 * trigger that feature on request. Awake subscribes FeatureCheck to
 * FeatureLocker.CheckFeatureCreepers. Start, while unlockLevel is still 0, runs
 * FeatureCheck(true), which looks up the feature, copies its settings through SetUp and then calls
 * CheckLock. Features with launchOptions also subscribe LaunchFeature, which clicks the first
 * child LoadSceneButton or sends OnClick through the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeatureCreeper : MonoBehaviour
{
    /// <summary>
    /// When true the result is inverted: the object is active while locked and inactive once
    /// unlocked.
    /// </summary>
    public bool hidesInstead = false;
    [HideInInspector]
    public string featureName = string.Empty;
    private int unlockLevel = 0;
    private bool purchaseRequired = false;
    private bool launchOptions = false;

    private bool alreadyUnlocked = false;

    private bool isReady = false;

    private bool isGameScene;
    private LoadSceneButton loadSceneButton;

    void Awake()
    {
        RegisterCheck();
    }

    void Start()
    {

        isGameScene = Game.currentScene == Game.GameScenes.game;

        LoadSceneButton[] loadSceneButtons = transform.GetComponentsInChildren<LoadSceneButton>(true);

        if (loadSceneButtons.Length > 0) loadSceneButton = loadSceneButtons[0];

        if (unlockLevel == 0)
        {
            FeatureCheck(true);
        }

        // A pending launch name in FeatureLocker.featureToLaunch is tried at start; LaunchFeature
        // ignores it unless launchOptions is set and the name matches.
        if (FeatureLocker.featureToLaunch != string.Empty)
        {
            LaunchFeature(FeatureLocker.featureToLaunch);
        }
    }

    void OnDestroy()
    {
        UnregisterCheck();
        UnregisterLaunch();
    }

    private void RegisterCheck()
    {
        FeatureLocker.CheckFeatureCreepers += FeatureCheck;
    }

    private void RegisterLaunch()
    {
        FeatureLocker.LaunchFeatureCreepers += LaunchFeature;
        // UnregisterCheck, not UnregisterLaunch, removes this entry from RegisteredLaunchCreeps.
        FeatureLocker.Instance.RegisteredLaunchCreeps.Add(this);
    }

    private void UnregisterCheck()
    {
        FeatureLocker.CheckFeatureCreepers -= FeatureCheck;

        if (FeatureLocker.Instance != null)
        {
            FeatureLocker.Instance.RegisteredLaunchCreeps.Remove(this);
        }
    }

    private void UnregisterLaunch()
    {
        FeatureLocker.LaunchFeatureCreepers -= LaunchFeature;
    }

    private void SetUp(FeatureLocker.LockedFeature feature)
    {
        // isReady is set before the null test. With no matching feature, the CheckLock that
        // FeatureCheck runs next still acts on the default settings, because Object.Destroy takes
        // effect only at the end of the frame.
        isReady = true;
        if (feature == null)
        {
            UnregisterLaunch();
            Object.Destroy(this);
            return;
        }
        unlockLevel = feature.unlockLevel;
        purchaseRequired = feature.purchaseRequired;
        launchOptions = feature.launchOptions;

        if (launchOptions) RegisterLaunch();

    }


    private void FeatureCheck(bool init = false)
    {
        if (init)
        {
            SetUp(FeatureLocker.Instance.GetFeatureFromName(featureName));
        }

        CheckLock();
    }


    public void LaunchFeature(string launchName)
    {
        if (launchOptions && launchName == featureName)
        {

            if (isGameScene && loadSceneButton == null)
            {
                Debug.LogError("GameScene creeper launching");
                FeatureLocker.Instance.BackToMainMenu();
                UnregisterLaunch();
                return;
            }

            if (loadSceneButton != null)
            {
                loadSceneButton.OnClick();
            }
            else if (null == this.gameObject || null == this.transform)
            {
                Debug.LogError("Getting a null transform on " + this.name + ", featureCreeper for " + featureName);
            }
            else
            {
                // Without a scene button, OnClick goes to this object and every descendant, parent
                // before children; no error is raised where no receiver exists.
                RecurisivelySendMessage(this.transform);
            }

            // Clearing the pending name keeps other creepers' Start from launching it again.
            FeatureLocker.featureToLaunch = string.Empty;
            UnregisterLaunch();
        }
    }

    private void RecurisivelySendMessage(Transform t)
    {
        if (null == t)
        {
            Debug.LogError("Getting a null transform on " + t.name + ", featureCreeper for " + featureName);
            return;
        }
        t.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

        if (t.childCount > 0)
        {
            foreach (Transform child in t)
            {
                if (null == child)
                {
                    Debug.LogError("Getting a null child transform on " + this.name + ", featureCreeper for " + featureName);
                }
                else
                {
                    RecurisivelySendMessage(child);
                }
            }
        }
    }



    /// <summary>
    /// Before SetUp has looked up the feature's settings, and once unlocked, checks do nothing;
    /// once unlocked this creeper also stops listening.
    /// </summary>
    private void CheckLock()
    {
        if (alreadyUnlocked || !isReady)
        {
            return;
        }

        // A purchase-only feature stays locked for non-purchasers at any level and keeps listening
        // for later checks.
        if (purchaseRequired && !FeatureLocker.PlayerIsPurchaser)
        {
            NGUITools.SetActive(this.gameObject, hidesInstead);

            return;
        }

        // Example: an unlockLevel of 5 unlocks at PlayerLevel 5 but not at 4. Unlocking
        // unsubscribes from both events, so later checks cannot relock this object.
        if (FeatureLocker.Instance.PlayerLevel >= unlockLevel)
        {
            alreadyUnlocked = true;
            UnregisterCheck();
            UnregisterLaunch();


            NGUITools.SetActive(this.gameObject, !hidesInstead);

        }
        else
        {
            NGUITools.SetActive(this.gameObject, hidesInstead);
        }
    }

}
