/*
 * Purchase handler that never claims a package id and ignores successful purchases. Its only role
 * is to show the purchase-failed window when the manager reports a failure.
 */
using UnityEngine;

public class GeneralPurchaseFailedHandler : SpecialPurchaseHandler
{

    [SerializeField]
    private GameObject _purchaseFailedWindow;

    public override string PackageId
    {
        get 
        {
            return string.Empty;
        }
    }

    public override void HandlePurchase(string id)
    {
    }

    public override void HandlePurchaseFailed()
    {
       NGUITools.SetActive(_purchaseFailedWindow,true);
    }

    public override bool CanHandlePurchase(string id)
    {
        return false;
    }
}
