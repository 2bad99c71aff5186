/*
 * Component whose Start and Update callbacks contain no statements.
 */
using UnityEngine;

public class RemoveAdsReceipt : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
