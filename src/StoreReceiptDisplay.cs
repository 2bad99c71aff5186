/*
 * Popup that shows a received item and amount under a localized title. Show activates it and the
 * collect button hides it again.
 */
using UnityEngine;

public class StoreReceiptDisplay : MonoBehaviour {

	[SerializeField]
	ItemDisplay itemDisplay;

	[SerializeField] 
	UIButton collectButton;

	[SerializeField]
	UILabel receiptTitle;

	void Awake() {
		UIEventListener.Get(collectButton.gameObject).onClick += onCollectButtonClicked;
	}

	public void Show(Consumable consumable, decimal amount, int scale, ReceiptType receiptType) {
		NGUITools.SetActive (this.gameObject, true);
		itemDisplay.SetSprite(consumable, scale);
		itemDisplay.SetValue(amount.ToString(Game.numberFormat));
		receiptTitle.text = TranslateReceiptTypeToTitle(receiptType);
	}

	private string TranslateReceiptTypeToTitle(ReceiptType type) {
		switch (type) {
		case ReceiptType.PURCHASE:
			return Localization.Localize("Great Purchase!", string.Empty);
		case ReceiptType.AWARD:
			// The award title is the configured game name followed directly by the localized
			// phrase, whose fallback text begins with a line break.
			return App.Config.gameName + Localization.Localize("has_given_you_lower", "\nHas Given You");
		// Any other receipt type gets the purchase title.
		default:
			return Localization.Localize("Great Purchase!", string.Empty);
		}
	}

	private void onCollectButtonClicked(GameObject sender) {
		NGUITools.SetActive (this.gameObject, false);
	}
}
