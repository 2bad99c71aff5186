using System;
using UnityEngine;

/// <summary>
/// Reminds the player when the next periodic bonus can be collected: the time left, or that it can
/// be collected now. The close button hides it.
/// </summary>
public class BonusCollectCountdown : MonoBehaviour
{
	[SerializeField] private UILabel countdownLabel;
	[SerializeField] private UIButton closeButton;

	private void Awake()
	{
		UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
	}

	private void OnEnable()
	{
		UpdateCountdown();
	}

	private void Update()
	{
		UpdateCountdown();
	}

	private void UpdateCountdown()
	{
		TimeSpan left = App.Player.last_daily_credits.AddSeconds(Economy.getPeriodicIntervalSeconds()) - DateTime.UtcNow;
		if (left.TotalSeconds <= 0)
		{
			countdownLabel.text = Localization.Localize("collect", "COLLECT");
		}
		else
		{
			countdownLabel.text = ((int)left.TotalHours).ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
		}
	}

	private void OnCloseClicked(GameObject sender)
	{
		NGUITools.SetActive(gameObject, false);
	}
}
