using UnityEngine;

/// <summary>
/// The store's VIP upsell, queued after each purchase: the player's VIP level and what is left to
/// spend for the next one. The close button hides it, which lets the store show its next window.
/// </summary>
public class BonusImpulseWindow : MonoBehaviour
{
	[SerializeField] private UILabel vipLevelLabel;
	[SerializeField] private UILabel nextLevelLabel;
	[SerializeField] private UIButton closeButton;

	private void Awake()
	{
		UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
	}

	private void OnEnable()
	{
		vipLevelLabel.text = VipHandler.Instance.GetVIPLevel().ToString();
		if (VipHandler.Instance.IsMaxLevel())
		{
			nextLevelLabel.text = "MAXIMUM VIP!";
		}
		else
		{
			nextLevelLabel.text = VipHandler.Instance.AmountNeededForNextVIPLevel().ToString("$0.##");
		}
	}

	private void OnCloseClicked(GameObject sender)
	{
		NGUITools.SetActive(gameObject, false);
	}
}
