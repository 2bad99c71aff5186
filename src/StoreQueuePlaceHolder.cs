/*
 * Opens the store if its camera is off when enabled, and deactivates itself once the store camera
 * goes off.
 */
using UnityEngine;

public class StoreQueuePlaceHolder : MonoBehaviour
{
    private void OnEnable()
    {
        if (!StoreViewUI.Instance.StoreCameraActive())
        {
            StoreViewUI.Instance.OpenStore();
        }
    }

    private void Update()
    {
        if (!StoreViewUI.Instance.StoreCameraActive())
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
