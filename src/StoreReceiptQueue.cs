/*
 * Queues currency receipts and shows them one at a time in a single StoreReceiptDisplay.
 * ShowStoreReceipts appends the entries with a positive amount, and Update pops the oldest
 * whenever the display is hidden. When the display stays hidden, this object deactivates itself,
 * which posts UpdatePlayerStats, and it posts UpdatePlayerVIPBar if nothing is left.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class StoreReceiptQueue : MonoBehaviour
{
    [System.Serializable]
    public class StoreReceipt
    {
        public Consumable consumeableType;
        public float amount = 1000;
    }

    [SerializeField] private StoreReceiptDisplay storeReceiptDisplay;
    [SerializeField] private List<ConsumableAmountPair> queue;

    private void Awake()
    {
    }

    private void Update()
    {
        // The display acts as the busy flag: a new receipt goes up only while it is inactive.
        if ((queue.Count > 0) && (!storeReceiptDisplay.gameObject.activeSelf))
        {
            ShowNextReceipt();
        }

        // Disable self after last receipt animation done
        if (this.gameObject.activeSelf && !storeReceiptDisplay.gameObject.activeSelf)
        {
            // Reached when the display is still inactive after the step above. Deactivating the
            // object also runs OnDisable.
            NGUITools.SetActive(this.gameObject, false);

            //post last closed notification
            if (queue.Count <= 0)
            {
                onLastReceiptClosed();
            }
        }
    }

    public void ShowNextReceipt()
    {
        if (StoreController.LogDebug)
        {
            Debug.Log("SHOW NEXT RECEIPT...");
        }
        // First in, first out: the front entry is shown and then removed.
        if (queue.Count > 0)
        {
            ShowStoreReceipt(queue[0].Key, queue[0].Value, queue[0].Scale, queue[0].ReceiptType);
            queue.RemoveAt(0);
        }
    }

    private void onCollectButtonClicked(GameObject sender)
    {
    }

    private void onLastReceiptClosed()
    {
        if (StoreController.LogDebug)
        {
            Debug.Log("Last Receipt Closed");
        }
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerVIPBar");
    }

    public void ShowStoreReceipt(Consumable consumable, decimal amount, int scale = 6, ReceiptType receiptType = ReceiptType.PURCHASE)
    {
        if (StoreController.LogDebug)
        {
            Debug.Log("SHOW STORE RECEIPT " + consumable + " - " + amount + " - " + scale + " - " + receiptType);
        }
        storeReceiptDisplay.Show(consumable, amount, scale, receiptType);
    }

    public void ShowStoreReceipts(List<ConsumableAmountPair> receipts)
    {
        foreach (ConsumableAmountPair cap in receipts)
        {
            // Entries with a zero or negative amount are dropped and never produce a receipt.
            if (cap.Value > 0)
                queue.Add(cap);
        }
        StoreWindowManager.Instance.Add(this.gameObject);
    }

    void OnDisable()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
        // Leaves the display inactive for the next batch, so Update can show the first queued
        // receipt at once.
        NGUITools.SetActive(storeReceiptDisplay.gameObject, false);
    }
}
