using System.Collections;
using UnityEngine;

/// <summary>
/// The secret gift reached at a level: it shows the gift's credits and its collect button gives
/// them to the player and starts the next gift's savings from zero.
/// </summary>
public class SecretGiftAnimation : MonoBehaviour
{
	public UILabel amountLabel;
	public UIButton collectButton;

	void Start()
	{
		UIEventListener.Get(collectButton.gameObject).onClick += OnCollectClicked;
	}

	void OnEnable()
	{
		if (MonoSingleton<GameControlUI>.Instance)
		{
			MonoSingleton<GameControlUI>.Instance.ToggleGiftIndicator(true);
		}
		StartCoroutine(ShowAmount());
	}

	/// <summary>
	/// The window opens while the level-up is still working out the gift, so the amount is read a
	/// frame later.
	/// </summary>
	IEnumerator ShowAmount()
	{
		yield return null;
		amountLabel.text = Economy.secretCreditBonus.ToString(Game.numberFormat);
	}

	void OnCollectClicked(GameObject sender)
	{
		PlayerScore.Instance.AddCredits(Economy.secretCreditBonus, 0f);
		Economy.resetSecretBonusContrib();
		if (MonoSingleton<GameControlUI>.Instance)
		{
			MonoSingleton<GameControlUI>.Instance.ToggleGiftIndicator(false);
		}
		NGUITools.SetActive(gameObject, false);
	}
}
