/*
 * On enable, logs its runtime type and amount as an error, then deactivates itself.
 */
using UnityEngine;

public class PurchaseReceipt : MonoBehaviour
{
    public int amount;
    public UILabel amountLabel;
    void OnEnable()
    {
        Debug.LogError(GetType().ToString() + " - " + amount + " ");
        NGUITools.SetActive(gameObject, false);
    }
}
