/*
 * Whenever enabled, shows an out-of-credits interstitial, then uses a coroutine to deactivate
 * itself half a second later.
 */
using UnityEngine;
using System.Collections;

public class DisplayAdWindow : MonoBehaviour 
{
    void OnEnable() 
    {
        AdsWrapper.ShowInterstitial(InterstitialContext.OOCFLOW);
        StartCoroutine(yieldDisable());
    }

    IEnumerator yieldDisable()
    {
        yield return new WaitForSeconds(0.5f);
        NGUITools.SetActive(gameObject, false);            
    }
}
