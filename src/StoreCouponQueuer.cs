/*
 * Shows a coupon when enabled, or switches itself off at once if the game has no coupons. It then
 * stays active until the coupon window is gone, or hidden while the store camera is off.
 */
using UnityEngine;

public class StoreCouponQueuer : MonoBehaviour
{
    private GameObject couponWindow;

    private void OnEnable()
    {
        if (!CouponsHandler.GameHasCoupons)
        {
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            pririto.storage.utils.Coupon coupon = CouponsHandler.Instance.AwardCoupon();
            if (coupon != null)
            {
                StoreController.Instance.ShowCoupon(coupon);
            }

            couponWindow = StoreViewUI.Instance.GetCouponWindow();
        }
    }

    private void Update()
    {
        // A null couponWindow also ends it, which covers the case where OnEnable returned early.
        if (couponWindow == null || (!couponWindow.activeInHierarchy && !StoreViewUI.Instance.StoreCameraActive()))
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

}
