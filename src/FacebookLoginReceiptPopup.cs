/*
 * Each time it is enabled, shows the same half-package credit figure as the login popup; Collect
 * does nothing.
 */
using UnityEngine;

public class FacebookLoginReceiptPopup : MonoBehaviour
{
    [SerializeField] private UILabel creditsAmountLabel;
    
    void OnEnable() 
    {
        creditsAmountLabel.text = "+" + (StoreController.GetNearestPackagesToPrice(Consumable.credits, 0, 1)[0].Credits / 2).ToString("##,##0");
    }
    
    void Collect() 
    {
    }
}
