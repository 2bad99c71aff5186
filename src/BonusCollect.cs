using System;
using UnityEngine;

/// <summary>
/// The lobby button of the periodic credits bonus: it counts down to the next bonus and, clicked,
/// opens the collect window.
/// </summary>
public class BonusCollect : MonoSingleton<BonusCollect>
{
	public UIButton collectButton;
	public UILabel timerLabel;

	void Start()
	{
		UIEventListener.Get(collectButton.gameObject).onClick += OnCollectClicked;
		InvokeRepeating("SetUpState", 0f, 1f);
	}

	/// <summary>
	/// Shows the time left until the bonus can be collected, or that it can be collected now.
	/// </summary>
	public void SetUpState()
	{
		TimeSpan left = App.Player.last_daily_credits.AddSeconds(Economy.periodicIntervalSeconds) - DateTime.UtcNow;
		if (left.TotalSeconds < 0)
		{
			timerLabel.text = Localization.Localize("collect", "COLLECT");
		}
		else
		{
			timerLabel.text = left.Hours.ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
		}
	}

	void OnCollectClicked(GameObject sender)
	{
		ConnectionlessPopupManager.EnableWindow<PostLoadCollectBonus>(Priority.Normal, true);
	}

	public void DisableButton()
	{
		NGUITools.SetActive(collectButton.gameObject, false);
	}

	public void ShowButton()
	{
		NGUITools.SetActive(collectButton.gameObject, true);
		SetUpState();
	}
}
