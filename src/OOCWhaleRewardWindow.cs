/*
 * When enabled, shows the nearest credits package to price 0 as a "+" amount, if a label is
 * assigned; Collected deactivates the window.
 */
using UnityEngine;

public class OOCWhaleRewardWindow : MonoBehaviour
{
    [SerializeField] private UILabel creditsLabel;
    
    private void OnEnable()
    {
        if (creditsLabel) {
            creditsLabel.text = "+" + StoreController.GetNearestPackagesToPrice(Consumable.credits, 0, 1)[0].Credits;
        }
    }
    
    private void OnDisable()
    {

    }
        
    private void Collected()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
