/*
 * Adds nothing to PurchaseReceipt, which logs this receipt and deactivates it when enabled.
 */
using UnityEngine;

public class EggsReceipt : PurchaseReceipt
{
}
