/*
 * Shows one store purchase. Setup copies a PurchaseModel's id, type and prices into the labels. It
 * then fills either the single ItemDisplay or the four-slot bundle grid, and finally toggles the
 * free-package display. ClickedItem later uses the stored model and id, either to redeem the free
 * package through StoreController or to start a purchase through App.Purchases, so Setup must run
 * before any click.
 */
using System;
using UnityEngine;

/// <summary>
/// Acts as the item slot in the store
/// Most importantly it holds the purchase model and initiates purchases.
/// </summary>
public class StoreItemButton : MonoBehaviour {

	public enum IconSize {
		Default = 0,
		Small,
		Large
	}

	public IconSize iconSize;

	public ItemDisplay itemDisplay;

	public UICenterableGrid bundleItemGrid;
	public Transform bundleItemRoot;
	public ItemDisplay[] bundleItemDisplay;

	public UILabel costLabel;
	public UILabel regLabel;
	public UILabel regPriceLabel;
	public Transform saleDisplayRoot;
	public UILabel saleLabel;
	public UILabel salePriceLabel;

	public UICheckbox selectedBox;

	public bool isFreeItem;

	public GameObject freeDisplay;
	public GameObject priceAndSale;

	private string packageId = string.Empty;
	private Consumable consumableType;

	private PurchaseModel purchaseItem;

	public void Setup (PurchaseModel purchase) {
		purchaseItem = purchase;
		packageId = purchase.Id;
		consumableType = purchase.PurchaseType;

		// Custom numeric format with a literal dollar sign, thousands separators and two decimals,
		// so 1234.5 becomes "$1,234.50".
		string format = "$#,##0.00";

		regPriceLabel.text = purchase.FalsePrice.ToString(format);
		salePriceLabel.text = purchase.SalePrice.ToString(format);

		NGUITools.SetActive(saleDisplayRoot.gameObject, purchase.IsSale);

		string size = string.Empty;
		if (iconSize != IconSize.Default) {
			size = "_" + iconSize.ToString().ToLower();
		}

		// Renames the GameObject from type and scale, giving "store_item_credits_2" when the type
		// prints as credits and the scale as 2.
		name = "store_item_" + purchase.PurchaseType + "_" + purchase.PurchaseScale;

		if (consumableType != Consumable.bundles) {
			NGUITools.SetActive(bundleItemRoot.gameObject, false);
			// Each SetValue below replaces the previous text, so the label ends on the last
			// nonzero count among keys, powerups and eggs, falling back to credits.
			itemDisplay.SetSprite(consumableType, purchase.PurchaseScale);
			itemDisplay.SetValue(purchase.Credits.ToString(Game.numberFormat));
			if (purchase.Keys > 0) {
				itemDisplay.SetValue(purchase.Keys.ToString(Game.numberFormat));
			}
			if (purchase.Powerups > 0) {
				itemDisplay.SetValue(purchase.Powerups.ToString(Game.numberFormat));
			}
			if (purchase.Eggs > 0) {
				itemDisplay.SetValue(purchase.Eggs.ToString(Game.numberFormat));
			}
		} else if (consumableType == Consumable.bundles) {
			NGUITools.SetActive(bundleItemRoot.gameObject, true);
			NGUITools.SetActive(itemDisplay.gameObject, false);

			// Bundle slots are fixed by position (0 credits, 1 keys, 2 powerups, 3 eggs), so
			// bundleItemDisplay needs at least four entries. A zero count hides its slot.
			if (purchase.Credits > 0m) {
				bundleItemDisplay[0].Show();
				bundleItemDisplay[0].SetValue(purchase.Credits.ToString(Game.numberFormat));
				bundleItemDisplay[0].SetSprite(Consumable.credits, purchase.PurchaseScale);
			}
			else {
				bundleItemDisplay[0].Hide();
			}

			if (purchase.Keys > 0) {
				bundleItemDisplay[1].Show();
				bundleItemDisplay[1].SetValue(purchase.Keys.ToString(Game.numberFormat));
				bundleItemDisplay[1].SetSprite(Consumable.keys, purchase.PurchaseScale);
			}
			else {
				bundleItemDisplay[1].Hide();
			}

			if (purchase.Powerups > 0) {
				bundleItemDisplay[2].Show();
				bundleItemDisplay[2].SetValue(purchase.Powerups.ToString(Game.numberFormat));
				bundleItemDisplay[2].SetSprite(Consumable.powerups, purchase.PurchaseScale);
			}
			else {
				bundleItemDisplay[2].Hide();
			}

			if (purchase.Eggs > 0) {
				bundleItemDisplay[3].Show();
				bundleItemDisplay[3].SetValue(purchase.Eggs.ToString(Game.numberFormat));
				bundleItemDisplay[3].SetSprite(Consumable.eggs, purchase.PurchaseScale);
			}
			else {
				bundleItemDisplay[3].Hide();
			}

			// Re-lays the grid after slots were shown or hidden.
			bundleItemGrid.Reposition();
		}

		DisplayFree(purchase.Id == "FREE_PACKAGE_1");
	}

	/// <summary>
	/// Both targets are optional and a missing one is skipped. When both exist, the price block and
	/// the free display are set to opposite states.
	/// </summary>
	private void DisplayFree (bool isFree) {
		isFreeItem = isFree;

		if (null != priceAndSale) {
			NGUITools.SetActive(priceAndSale, !isFree);
		}
		if (null != freeDisplay) {
			NGUITools.SetActive(freeDisplay, isFree);
		}
	}

	private void ClickedItem () {
		if (purchaseItem.Id == "FREE_PACKAGE_1") {
			MonoSingleton<StoreController>.Instance.RedeemFreePackage(purchaseItem);
			NotificationCenter.DefaultCenter.PostNotification(this, "BackupFreeRedeemed");
		} else {
			App.Purchases.Purchase(packageId);
		}
	}
}
