/*
 * After a server sync, shows a seasonal gift popup when today's local year, day and month match
 * the stored date and the player's SeasonGift property is at most 1. Collecting sets SeasonGift to
 * 2, which keeps the popup from showing again, then saves and flushes the player data and reveals
 * the gift panel. Collect clicks are ignored once a level load has been announced.
 */
using System;
using UnityEngine;

public class SpecialValentinesDayManager : MonoBehaviour {

	#region inspector
	public GameObject valentinesDayPopup;
	public UIButton collectButton;
	public UIPanel giftPanel;

	#endregion

	private bool levelIsLoading = false;
	private DateTime valentinesDay = new DateTime(2014, 2,14, 6,0,0, DateTimeKind.Local);

	private void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnServerSync");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelLoadingSoon");
	}

	private void OnServerSync()
	{
		if (collectButton != null) {
			UIEventListener.Get(collectButton.gameObject).onClick += onCollectClicked;
		}
		// Year, day and month are compared one at a time against the local time; the stored time
		// of day plays no part.
		if (valentinesDay.Year == DateTime.Now.Year){
			if (valentinesDay.Day == DateTime.Now.Day) {
				if (valentinesDay.Month == DateTime.Now.Month){
					if (App.Player.Properties.SeasonGift <= 1){
						OtherWindowsManager.Instance.ShowWindow(valentinesDayPopup);
					}
				}
			}
		}
	}

	private void onCollectClicked(GameObject sender) {
		if (!levelIsLoading) {
			App.Player.Properties.SeasonGift = 2;
			App.Player.SaveState();
			ServerHandler.Instance.RequestDataFlush();

			NGUITools.SetActive(giftPanel.gameObject, true);
		}
	}

	private void OnLevelLoadingSoon()
	{
		// The flag is set once and never cleared here, so collecting stays blocked for the rest of
		// this object's life.
		levelIsLoading = true;
	}
	
}
