using UnityEngine;

/// <summary>
/// The gift for reaching level 5: its collect button gives the player the gift's credits.
/// </summary>
public class Level5GiftAward : MonoBehaviour
{
	public UILabel amountLabel;
	public UIButton collectButton;

	void Start()
	{
		UIEventListener.Get(collectButton.gameObject).onClick += OnCollectClicked;
	}

	void OnEnable()
	{
		amountLabel.text = Economy.level5GiftAmount.ToString(Game.numberFormat);
	}

	void OnCollectClicked(GameObject sender)
	{
		PlayerScore.Instance.AddCredits(Economy.level5GiftAmount, 0f);
		NGUITools.SetActive(gameObject, false);
	}
}
