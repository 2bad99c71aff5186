/*
 * Shows a short-lived subscription banner: the quantity set beforehand is formatted into the label
 * when the object is enabled, and the object hides itself three seconds later.
 */
using UnityEngine;
using System.Collections;

public class SubscriptionBanner : MonoSingleton<SubscriptionBanner>
{

    #region UnityFields
    
	[SerializeField]
	private UILabel quantityLabel;
	
	#endregion
	
	#region PrivateFields

	private decimal quantity = 0;
	
	#endregion

    #region Public Methods
    public void SetQuantity( decimal quantity )
	{
		this.quantity = quantity;
	}
	
	#endregion
	#region override Methods
    private void OnEnable()
	{
		// The text is built only here, so SetQuantity must run before activation; 12345 shows as
		// "+12,345".
		quantityLabel.text = "SUBSCRIPTION! \n+"+quantity.ToString("##,##0")+" "+App.StoreConfig.CurrencyTheme.MainCurrencyPrettyName;
		StartCoroutine(Deactivate());
	}
	
	#endregion
	
	private IEnumerator Deactivate()
	{
		yield return new WaitForSeconds(3);
		NGUITools.SetActive(gameObject, false);
	}
}
