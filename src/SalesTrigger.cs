/*
 * Opens the sale window whenever enabled, and hides itself again on the OnSalesClosed
 * notification.
 */
using UnityEngine;

public class SalesTrigger : MonoBehaviour {
	
	private void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSalesClosed");
	}
	
	private void OnEnable()
	{
		SaleWindowManager.Instance.ShowWindow();
	}
	
	private void OnSalesClosed()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
