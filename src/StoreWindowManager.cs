/*
 * Queues store windows and shows them one at a time, always the head of queuedWindows. Update
 * shows the head, notices when the shown window has been deactivated, pops it, and restores the
 * main store UI once the queue empties. When no marked child window is active and nothing is
 * queued, it asks StoreViewUI to close the store, on each such frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreWindowManager : MonoBehaviour
{
    private static StoreWindowManager mInstance = null;

    public static StoreWindowManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (StoreWindowManager)FindObjectOfType(typeof(StoreWindowManager));
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The shown window is also queuedWindows[0], so one shown window with nothing else queued
    /// gives 2.
    /// </summary>
    public int GetQueuedWindowCount()
    {
        int allWindowCount = queuedWindows.Count;
        if (currentWindow != null)
        {
            allWindowCount++;
        }

        return allWindowCount;
    }

    [SerializeField]
    private GameObject currentWindow;

    [SerializeField]
    private List<GameObject> queuedWindows = new List<GameObject>();

    [SerializeField]
    [Tooltip("The background UIPanel, serves to dim the background and a collider to prevent clicking through")]
    private UIPanel background;

    [SerializeField]
    private List<GameObject> StoreWindowChildren = new List<GameObject>();

    /// <summary>
    /// Passing true includes inactive children, so windows hidden at startup are still found for
    /// the check in Update.
    /// </summary>
    void Awake()
    {
        StoreWindow[] sws = GetComponentsInChildren<StoreWindow>(true);

        foreach (StoreWindow sw in sws)
        {
            StoreWindowChildren.Add(sw.gameObject);
        }
    }

    void Update()
    {
        if (queuedWindows.Count > 0)
        {
            StoreViewUI.Instance.ShowStoreWindowUI(false);

            // After CloseCurrentWindow sets currentWindow to null, this mismatch makes the next
            // head show on the following frame. Add never shows a window itself.
            if (currentWindow != GetCurrentWindow) //If the windows don't match, then cut the old off and start the new!
            {
                currentWindow = queuedWindows[0];
                ShowWindow(currentWindow);
            }
        }

        // A window closes by deactivating its own GameObject; this is how the manager finds out.
        if (currentWindow != null && !currentWindow.activeSelf)
        {
            if (StoreController.LogDebug)
            {
                Debug.Log("CURRENT WINDOW DEACTIVATED. CLOSING IT.");
            }

            CloseCurrentWindow();
        }

        // Any active marked child keeps the store open, even when the queue is empty.
        foreach (GameObject child in StoreWindowChildren)
        {
            if (child.activeInHierarchy)
            {
                return;
            }
        }
        
        if (queuedWindows.Count > 0)
        {
            return;
        }

        Debug.LogWarning("NO STORE WINDOWS ACTIVE. CLOSING UP THE STORE BAG.");
        StoreViewUI.Instance.CloseStore();
    }

    /// <summary>
    /// Adds a store window to the queue, and when it reaches the forefront (because the windows that came before were closed)
    /// it will open automatically.
    /// </summary>
    public void Add(GameObject window)
    {
        queuedWindows.Add(window);
    }

    public void ShowWindow(GameObject window)
    {
        NGUITools.SetActiveSelf(window.gameObject, true);
    }


    /// <summary>
    /// Needs a non-empty queue: GetCurrentWindow returns null otherwise. If the same object was
    /// added twice, it reopens as the new head.
    /// </summary>
    public void CloseCurrentWindow()
    {
        GetCurrentWindow.SetActive(false);
        queuedWindows.RemoveAt(0);
        currentWindow = null;
        if (queuedWindows.Count == 0)
        {
            StoreViewUI.Instance.ShowStoreWindowUI(true);
        }
    }

    public GameObject GetCurrentWindow
    {
        get
        {
            GameObject window = null;
            if (queuedWindows.Count > 0)
            {
                window = queuedWindows[0];
            }
            return window;
        }
    }

    /// <summary>
    /// Fades over 0.4 seconds and disables the collider so clicks reach the UI behind; no-op
    /// without a background.
    /// </summary>
    public void FadeOutBackground()
    {
        if (background == null) return;
        TweenAlpha.Begin(background.gameObject, 0.4f, 0.0f);
        background.gameObject.collider.enabled = false;
    }

    public void FadeInBackground()
    {
        if (background == null) return;
        TweenAlpha.Begin(background.gameObject, 0.15f, 1.0f);
        background.gameObject.collider.enabled = true;
    }
}
