using UnityEngine;

/// <summary>
/// The store's scratch card window: the card of the purchase's tier with its credits under a cover.
/// Clicking the cover scratches it off and shows the collect button; collecting credits the amount
/// and hides the window, which lets the store show its next window.
/// </summary>
public class ScratchCard : MonoBehaviour
{
	[SerializeField] private UISprite cardSprite;
	[SerializeField] private UILabel amountLabel;
	[SerializeField] private GameObject cover;
	[SerializeField] private UIButton collectButton;

	private decimal amount;

	private void Awake()
	{
		UIEventListener.Get(cover).onClick += OnCoverClicked;
		UIEventListener.Get(collectButton.gameObject).onClick += OnCollectClicked;
	}

	/// <summary>
	/// Sets the card up for a purchase before it is queued; the card sprite is named after the tier,
	/// e.g. "scratchcard_gold".
	/// </summary>
	public void SetUpScratcher(PurchaseModel purchase, ScratchCardType scratchCardType)
	{
		amount = purchase.ScratchCardAmount;
		cardSprite.spriteName = "scratchcard_" + scratchCardType.ToString().ToLower();
		amountLabel.text = amount.ToString(Game.numberFormat);
		NGUITools.SetActive(cover, true);
		NGUITools.SetActive(collectButton.gameObject, false);
	}

	private void OnCoverClicked(GameObject sender)
	{
		NGUITools.SetActive(cover, false);
		NGUITools.SetActive(collectButton.gameObject, true);
	}

	private void OnCollectClicked(GameObject sender)
	{
		App.Player.AddCredits(amount);
		amount = 0;
		App.Player.SaveState();
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
		NGUITools.SetActive(gameObject, false);
	}
}
