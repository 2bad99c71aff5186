using System;
using UnityEngine;

/// <summary>
/// A whale (SalesHandler.Whale) who runs out of credits gets, at most once a day, the credits of
/// the cheapest credits package as a consolation, with OOCWhaleRewardWindow showing them.
/// </summary>
public static class ConsolationAward
{
	private const string lastGrantedKey = "consolation_award_last";
	private const double hoursBetweenAwards = 24;

	/// <summary>
	/// Whether the consolation can be granted now, so the low-credits warning can give way to it.
	/// </summary>
	public static bool GetReadyToGrantLowCreditAward()
	{
		if (!SalesHandler.Whale)
		{
			return false;
		}
		if (!PlayerPrefs.HasKey(lastGrantedKey))
		{
			return true;
		}
		DateTime lastGranted = new DateTime(long.Parse(PlayerPrefs.GetString(lastGrantedKey)), DateTimeKind.Utc);
		return (DateTime.UtcNow - lastGranted).TotalHours >= hoursBetweenAwards;
	}

	/// <summary>
	/// Grants and shows the consolation when it is ready; false when it is not.
	/// </summary>
	public static bool TryShowConsolation()
	{
		if (!GetReadyToGrantLowCreditAward())
		{
			return false;
		}

		App.Player.AddCredits(StoreController.GetNearestPackagesToPrice(Consumable.credits, 0, 1)[0].Credits);
		PlayerPrefs.SetString(lastGrantedKey, DateTime.UtcNow.Ticks.ToString());
		App.Player.SaveState();
		NotificationCenter.DefaultCenter.PostNotification(null, "UpdatePlayerStats");

		ConnectionlessPopupManager.EnableWindow<OOCWhaleRewardWindow>(Priority.Blocking, true);
		return true;
	}
}
