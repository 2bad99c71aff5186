/*
 * Receipt popup shown after a validated subscription. On enable it fills in the total initial
 * credits and the localized texts. Its continue action starts the delayed banner and store
 * hand-off, then hides the popup.
 */
using UnityEngine;

public class SubscriptionReceipt : MonoBehaviour {
	
	#region UnityFields
	[SerializeField]
	private UILabel collectLabel;
	
	[SerializeField]
	private UILabel quantityLabel;
	
	[SerializeField]
	private UILabel descriptionLabel;
	#endregion
	#region Override Methods
	
	
	private void OnEnable()
	{
		Setup();
	}

	#endregion
	
	#region Public Methods
	
	public void Setup()
	{
		// Each label is optional and filled only if it is assigned.
		if(collectLabel){
            collectLabel.text = Localization.Localize("CONTINUE", string.Empty);
		}
		
		if(quantityLabel){
			quantityLabel.text = "+"+SubscriptionHandler.Instance.GetInitialAmount().ToString("##,##0");
		}
		
		if(descriptionLabel){
            descriptionLabel.text = string.Format(Localization.Localize("will_be_avail", string.Empty), App.StoreConfig.CurrencyTheme.MainCurrencyPrettyName);
		}
	}
	
	#endregion
	
	#region UnityActions
	
	private void OnContinueClicked()
	{
		SubscriptionHandler.Instance.DelayShowReceipts();
		NGUITools.SetActive(gameObject, false);
	}
	
	#endregion
}
