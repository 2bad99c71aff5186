/*
 * Button that either invites the player to subscribe or, once subscribed, shows the weekday and
 * hour of the next collect. Start removes it when subscriptions are off; otherwise CheckIn picks
 * the mode. Update then refreshes the countdown every 30 frames while a subscription exists.
 */
using UnityEngine;
using System;

public class SubscriptionButton : MonoBehaviour
{	
	#region Private Static Fields
	
	private const int secondsToSkip = 300;//5 Minutes
	private const int framesToSkip = 30;
	
	#endregion

	#region Unity Fields
	
	[SerializeField]
	private UILabel countdownLabel;
	
	[SerializeField]
	private GameObject buttonContainer;
	
	#endregion
	

	#region Private Fields
	
	private DateTime lastCheckIn = DateTime.UtcNow;
	private bool collecting = false;

	private int currentFrame;
	
	private bool colliderDisabled = false;
	
	#endregion
	
	
	#region Private Methods
	
	private void Awake()
	{
	}
	
	private void Start()
	{
		
		//Destroy the button if subscriptions are disabled
		if (!App.StoreConfig.SubscriptionsEnabled)
		{
			NGUITools.Destroy(gameObject);
			return;
		}
	
		CheckIn();
	}
	
	private void CheckIn()
	{
		lastCheckIn = DateTime.UtcNow;

		//Check if there's a subscription, if not, show the subscribe button
		if (SubscriptionHandler.Instance.CurrentSubscription == null)
		{
			countdownLabel.text = Localization.Localize("SUBSCRIBE \nAND SAVE!",string.Empty);
			ShowButton(true);
		}
		else
		{
			UpdateCountdown();
		}
	}
	
	private void Update()
	{
		//for optimization purposes, only every X frames we check
		currentFrame++;
		
		// At 60 fps this runs about twice a second; resetting the counter keeps it from growing
		// without bound.
		if (currentFrame%framesToSkip == 0 && SubscriptionHandler.Instance.CurrentSubscription!=null)
		{
			UpdateCountdown();
			currentFrame = 0;
		}
	}
	
	private void UpdateCountdown()
	{
		// Unity's overloaded bool test also catches a destroyed label.
		if (!countdownLabel) return;
		
		// Subscribers can't click the button; the flag makes this a one-time change.
		DisableCollider();
		//update the string to the next collect time

		DateTime nextCollect = SubscriptionHandler.Instance.CurrentSubscription.LastCollected.AddDays(7);
		nextCollect = nextCollect.ToLocalTime();
		// The next collect is seven days after the last one, shown in local time, so a collect due
		// on a Friday at 15:00 shows Friday and "3 PM".
		countdownLabel.text = string.Format(Localization.Localize("subscription_at", "Subscription\n{0} at {1}"), nextCollect.DayOfWeek.ToString(), nextCollect.ToString("h tt"));
	}
	
	private void OnClick()
	{
		//If you don't have subscription, show the subscription window
		if (SubscriptionHandler.Instance.CurrentSubscription == null)
		{
			// Only acts without a subscription: opens the offer window and closes the store behind
			// it.
			ConnectionlessPopupManager.EnableWindow<SubscriptionWindow>(Priority.Normal, true);
			StoreViewUI.Instance.CloseStore();
		}
	}
	
	#endregion
	
	private void DisableCollider()
	{
		if (colliderDisabled) return;
		
		buttonContainer.GetComponent<Collider>().enabled = false;
		colliderDisabled = true;
		
	}

	#region Int Methods
	private void ShowButton(bool bStatus)
	{
		NGUITools.SetActive(buttonContainer, bStatus);
	}
	
	#endregion
}
