/*
 * Each time the object is enabled, logs the contribution amount and condition as errors, then
 * deactivates the object at once.
 */
using UnityEngine;

public class ClubsReceipt : MonoBehaviour
{
    public int contributionAmount;
    public ContributionCondition contributionCondition;
    
    private void OnEnable()
    {
        Debug.LogError("CLUBS RECEIPT - " + contributionAmount + " " + contributionCondition.ToString());
        Debug.LogError("CLUBS RECEIPT DONE");
        NGUITools.SetActive(gameObject, false);
    }
}
