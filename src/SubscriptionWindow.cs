/*
 * Subscription offer popup: each time it is enabled it repaints the credit amounts and price from
 * SubscriptionHandler. A click on its subscribe button is dispatched as an event, which starts the
 * store purchase through SubscriptionsManager. The listener added in Awake is removed in
 * OnDestroy.
 */
using UnityEngine;

public class SubscriptionWindow : MonoBehaviour {

	#region EventKeys
	
	public const string PurchaseSubscription = "OnPurchaseSubscription";
	#endregion

	#region UnityFields
	
	[SerializeField]
	private GameObject subscribeButton;
	
	[SerializeField]
	private UILabel quantityOneLabel;
	
	[SerializeField]
	private UILabel quantityTwoLabel;
	
	[SerializeField]
	private UILabel quantityThreeLabel;
	
	[SerializeField]
	private UILabel priceLabel;
	
	[SerializeField]
	private UILabel descriptionLabel;
	
	#endregion
	
	#region Unity Daisy Chain
	private void Awake()
	{
		EventExtension.AddEventListener(this, PurchaseSubscription, subscribeButton, OnPurchase, 1 );
		// Clicks are re-sent as the PurchaseSubscription event, which the listener above routes to
		// OnPurchase.
		UIEventListener.Get(subscribeButton).onClick += delegate(GameObject button) { button.DispatchEvent(PurchaseSubscription); };
	}
	
	private void OnEnable()
	{
		Repaint();
	}
	
	private void Repaint()
	{
		decimal initialPrice = SubscriptionHandler.Instance.GetInitialBonus();
		decimal ratePrice = SubscriptionHandler.Instance.GetPeriodicAmount();
		
		//Setting up the expected values here.
		if (quantityOneLabel)
		{
			//$[rate-price]
			quantityOneLabel.text = ratePrice.ToString("##,##0");
		}
		
		if (quantityTwoLabel) 
		{ 
			//$[bonus-price]
			quantityTwoLabel.text = initialPrice.ToString("##,##0");
		}
		
		// The total is the initial amount plus three more periods, seven periodic amounts in all:
		// 300 per period gives 2,100.
		if (quantityThreeLabel)
		{
			//$[initial-price]
			quantityThreeLabel.text = (SubscriptionHandler.Instance.GetInitialAmount()+(ratePrice*3) ).ToString("##,##0");
		}
		
		if (priceLabel) 
		{ 
			// "##.##" keeps up to two decimals, so 19.99 shows as $19.99.
			priceLabel.text = "$"+SubscriptionHandler.Instance.GetSubscriptionPrice().ToString("##.##");
		}
		
		if (descriptionLabel)
		{
			descriptionLabel.text = string.Format(Localization.Localize("get_now_and",string.Empty), SubscriptionHandler.Instance.GetInitialAmount().ToString("##,##0"), ratePrice.ToString("##,##0"));
		}
	}
	
	#endregion
	
	void OnPurchase( IEventObject obj=null )
	{
		SubscriptionsManager.Instance.PurchaseSubscription();
	}
	
	void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	
	private void OnDestroy()
	{
		EventExtension.RemoveEventListener(this, PurchaseSubscription, subscribeButton, OnPurchase);
	}
}
