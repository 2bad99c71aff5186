/*
 * Shows one coupon, set through currentCoupon before the window is enabled, with its name,
 * description, coin total and a countdown to its expiry. Update refreshes the countdown every 30
 * frames. Once no time is left, the window marks the coupon expired, hides redeem and turns save
 * into a red Trash button. Save then deletes an expired coupon. Redeem starts the coupon's
 * purchase and posts UpdatePlayerStats. Both close the window.
 */
using UnityEngine;
using System;
using pririto.storage;
using pririto.storage.utils;

public class NewCouponWindow : MonoBehaviour {
	public GameObject couponTitleLabel;
	public GameObject descriptionLabel;
	public GameObject expirationLabel;
	public GameObject windowTitleLabel;
	public GameObject totalAmountLabel;
	public GameObject saveButton;
	public GameObject redeemButton;

	public Coupon currentCoupon;
	public DateTime expirationDate;

	private int frameSkipper = 0;
	private bool expired = false;
	private bool initialized = false;

	private void Start() {		                    
	}

	void OnEnable() {
		// Cleared so updateCountdown stays idle until RefreshContent has copied the expiry date;
		// with no coupon it stays cleared.
		initialized = false;
		RefreshContent();
	}

	private void RefreshContent() {
		if (currentCoupon == null) {
			return;
		}
		frameSkipper = 0;

		// Title 
		couponTitleLabel.GetComponent<UILabel>().text = currentCoupon.Name;
		// Description
		descriptionLabel.GetComponent<UILabel>().text = currentCoupon.Description;

		// Bonus
		int totalAmount = currentCoupon.Amount + currentCoupon.Bonus;
		if (totalAmount != 1) {
			totalAmountLabel.GetComponent<UILabel>().text = string.Format(Localization.Localize("({0} Coins!)"), totalAmount);
		} else {
			totalAmountLabel.GetComponent<UILabel>().text = string.Format(Localization.Localize("({0} Coins!)"), currentCoupon.Amount);
		}

		// Expiration
		expirationDate = currentCoupon.ExpirationDate;
		// Expiry is measured against DateTime.UtcNow; for example, 1 day 2 h 3 m 4 s remaining
		// reads "Expires in: 1 days, 2 hours, 3 minutes, 4 seconds."
		TimeSpan delta = expirationDate - DateTime.UtcNow;
		expirationLabel.GetComponent<UILabel>().text = string.Format("Expires in: {0} days, {1} hours, {2} minutes, {3} seconds.",
		                                                             new object[]{delta.Days, delta.Hours, delta.Minutes, delta.Seconds});

		NGUITools.SetActive(saveButton, true);
		NGUITools.SetActiveChildren(saveButton, true);

		initialized = true;


	}

	private void Update() {
		frameSkipper++;
		// The counter resets at 30, so the label updates every 30 frames, for example twice a
		// second at 60 fps.
		if (frameSkipper % 30 == 0) {
			updateCountdown();
			frameSkipper = 0;
		}
	}

	private void Redeem() {
		App.Purchases.Purchase(currentCoupon.PurchaseId);
		NGUITools.SetActive(gameObject, false);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
	}

	public void Show() {
		NGUITools.SetActive(gameObject, true);
		MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.PlaySound(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.rewards.getCoupon, "UI");
	}

	private void Save() {
		if (expired) {
			Debug.Log ("Deleting coupon " + currentCoupon.Id);
			App.Player.DeleteCoupon(currentCoupon.Id);
		}
		NGUITools.SetActive(gameObject, false);
	}

	private void updateCountdown() {
		if (!initialized) {
			return;
		}
		if (currentCoupon == null) {
			return;
		}
		TimeSpan delta = expirationDate - DateTime.UtcNow;
		// Once past expiry, this branch runs on every refresh and reapplies the Trash styling.
		if (delta.TotalSeconds < 0) {
			expired = true;
			NGUITools.SetActive(redeemButton, false);
			expirationLabel.GetComponent<UILabel>().text = Localization.Localize("Expired");
			saveButton.transform.FindChild("background").GetComponent<UISprite>().color = Color.red;
			saveButton.transform.FindChild("save_label").GetComponent<UILabel>().text = "Trash";
		} else {
			expirationLabel.GetComponent<UILabel>().text = string.Format("Expires in: {0} days, {1} hours, {2} minutes, {3} seconds.",
			                                                             delta.Days, delta.Hours, delta.Minutes, delta.Seconds);
		}
	}
}
