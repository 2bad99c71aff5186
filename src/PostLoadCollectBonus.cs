/*
 * Runs a bonus-collection popup that counts down to the next periodic credit bonus and then pays
 * it out. On enable, Setup reads the player's last collection time and picks TIMER or COLLECT; in
 * COLLECT it adds a VIP percentage to the periodic bonus and the more-games bonus. Update rechecks
 * the countdown every 30th frame, and the CountUp chain reveals each group in turn.
 * CollectBonusAndClose pays the total, stamps the collection time, saves and schedules a reminder
 * notification.
 */
using pririto.storage;
using System;
using System.Collections;
using pririto.plugins;
using UnityEngine;

public class PostLoadCollectBonus : MonoBehaviour
{
	public UILabel LoginBonusLabel;
	public UILabel VIPBonusLabel;
	public UILabel PlayerLevelLabel;
	public UILabel MoreGamesBonusLabel;
	public UILabel TapForChipsLabel;
	public UILabel InstallGamesLabel;
	public UILabel TotalLabel;
	public GameObject LoginBonusGrp;
	public GameObject VIPBonusGrp;
	public GameObject MoreGamesGrp;
	public GameObject TapForChipsGrp;
	public GameObject BottomGrp;
	public GameObject gotoMoreGamesButton;

	/// <summary>
	/// Found through ConnectionlessPopupManager on first access, then cached.
	/// </summary>
	private static PostLoadCollectBonus _Instance = null;
	private static PostLoadCollectBonus Instance{
		get{
			if (null == _Instance) 
			{
				_Instance = ConnectionlessPopupManager.GetWindow<PostLoadCollectBonus>();
			}
			return _Instance;
		}
	}

	public int CurrentBonus {
		get{ return currentBonus;}
	}

	public int MoreGamesBonus{
		get{ return moreGamesBonus;}
	}

	public int VipBonus{ 
		get{ return vipBonus;}
	}

	public int TapWinnings {
		get{ return tapWinnings;}
	}

	private int currentBonus = 0;
	private int moreGamesBonus = 0;
	private int vipBonus = 0;
	private int tapWinnings = 0;

	/// <summary>
	/// TIMER means the interval has not yet passed since lastCollected; COLLECT means a bonus is
	/// due.
	/// </summary>
	private States currentState = States.TIMER;

	private float periodicSeconds = Economy.periodicIntervalSeconds;

	/// <summary>
	/// Percent added per VIP level, indexed by level 0 to 24.
	/// </summary>
	private int[] vipBonusTier = new int[25]{0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 160, 180, 200, 220, 240, 260, 280, 300, 350, 400};

	/// <summary>
	/// Seconds each CountUp takes to reach its target, whatever the amount.
	/// </summary>
	private float countDuration = 0.75f;

	/// <summary>
	/// UpdateTimer runs only on frames whose count is a multiple of this.
	/// </summary>
	private int frameSkipper = 30;

	private System.DateTime lastCollected = JsonDictionary.UnixTimeZero;

	void OnEnable(){
		Setup();
		// OnDisable removes this handler, so re-enabling the popup does not register it twice.
		UIEventListener.Get(gotoMoreGamesButton).onClick += IncreaseBonusButtonClick;
	}

	void OnDisable(){
		// Stops any running CountUp, so a count interrupted by closing cannot show its next group
		// afterward.
		StopAllCoroutines();
		DisableAllGrp();
		UIEventListener.Get(gotoMoreGamesButton).onClick -= IncreaseBonusButtonClick;
	}

	void DisableAllGrp(){
		NGUITools.SetActive(LoginBonusGrp, false);
		NGUITools.SetActive(VIPBonusGrp, false);
		NGUITools.SetActive(MoreGamesGrp, false);
		NGUITools.SetActive(TapForChipsGrp, false);
		NGUITools.SetActive(BottomGrp, false);
	}

	void Setup() {

		currentState = States.TIMER;
		// All four amounts start at zero, so in TIMER state CalculateTotal returns 0.
		currentBonus = moreGamesBonus = vipBonus = tapWinnings = 0;

		lastCollected = App.Player.last_daily_credits;

		UpdateTimer();

		if (currentState == States.COLLECT) {
			currentBonus = Economy.periodicCreditBonus;
			moreGamesBonus = MoreGamesBonusManager.GetTotalBonus();
			// Must run after currentBonus is set, because the VIP bonus is a percentage of it.
			GetVipBonus();
		}

		ShowZeroAmount();
	}

	void Update() {

		if (Time.frameCount % frameSkipper == 0) {
			
			if (currentState == States.TIMER)
			{
				UpdateTimer();
				// A countdown that ends while the popup is up works out the amounts as opening does.
				if (currentState == States.COLLECT)
					Setup();
			}

		}

	}

	void UpdateTimer() {

		// UtcNow is compared with a stored time, so last_daily_credits is assumed to be UTC;
		// CollectBonusAndClose stores it that way.
		TimeSpan diffTime = System.DateTime.UtcNow - lastCollected;

	
		double diffSeconds = diffTime.TotalSeconds - periodicSeconds;

		// Example: with an interval of 2 hours and a last collection 90 minutes ago, diffSeconds
		// is -1800, and the labels show 00:30:00.
		if (diffSeconds > 0) {
			currentState = States.COLLECT;
		}
		else {
			
			System.DateTime collectTime = lastCollected.AddSeconds(periodicSeconds);
			
			System.TimeSpan timespan = collectTime - System.DateTime.UtcNow;
			
			TimeSpan remaining = timespan;
			
			LoginBonusLabel.text = remaining.Hours.ToString("00") + ":" + 
				remaining.Minutes.ToString("00") + ":" + 
					remaining.Seconds.ToString("00");

			VIPBonusLabel.text = remaining.Hours.ToString("00") + ":" + 
				remaining.Minutes.ToString("00") + ":" + 
					remaining.Seconds.ToString("00");

			MoreGamesBonusLabel.text = remaining.Hours.ToString("00") + ":" + 
				remaining.Minutes.ToString("00") + ":" + 
					remaining.Seconds.ToString("00");


		}
		
		
	}

	public void CollectBonusAndClose(){

		int total = CalculateTotal();

		// Still counting down: pays the total and closes, but leaves lastCollected and the saved
		// state untouched.
		if (currentState == States.TIMER) {
			MoreGamesBonusManager.hasCollectLoginBonus = true;
			App.Player.AddCredits(total);
			NGUITools.SetActive(this.gameObject, false);
			NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
			return;
				}

		// Doubling applies only in COLLECT state, after every component has been summed.
		if(SpecialsManager.IsActive(SpecialsManager.double_bonus_collect))
		{
			total *= 2;
		}

		App.Player.AddCredits(total);

		// The popup's copy and the player record get the same timestamp, which restarts the
		// countdown.
		lastCollected = App.Player.last_daily_credits = DateTime.UtcNow;
		App.Player.bonuses_collected++;
		App.Player.SaveState();
		ClubManager.contribute(ClubManager.ClubPointsEarned_CollectBonus, ContributionCondition.BONUS_COLLECT, true);

		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");

		SetLocalNotificationsForBonusCollect();

		MoreGamesBonusManager.hasCollectLoginBonus = true;
		currentState = States.TIMER;
		// Switches to TIMER and refreshes the countdown labels before hiding, so a reopen starts
		// from the new time.
		UpdateTimer();

		NGUITools.SetActive(this.gameObject, false);
	
	}
	
	void ShowZeroAmount() {

		// The label shows the percent GetVipBonus pays, of the same table entry.
		int vipLevel = VipHandler.Instance.GetVIPLevel();

		LoginBonusLabel.text = string.Empty;
		VIPBonusLabel.text = string.Empty;		
		// Mathf.Min caps the index at 24, matching the cap GetVipBonus applies to level 25.
		PlayerLevelLabel.text = Localization.Localize("viplevel", "Level") + " " + vipLevel.ToString() + " (+" + vipBonusTier[Mathf.Min(vipLevel, vipBonusTier.Length - 1)].ToString() + "%)";	
		MoreGamesBonusLabel.text = string.Empty;
		MoreGamesBonusManager.Instance.Refresh(string.Empty);
		
		InstallGamesLabel.text = Localization.Localize("install_games_upper", "INSTALL GAMES") + " (" + MoreGamesBonusManager.GamesInstalledRatio + ")";
		
		TapForChipsLabel.text = string.Empty;
		// Reflects the amounts Setup computed, not the animated label values.
		TotalLabel.text = CalculateTotal().ToString(Game.numberFormat);		
		
	}

	public void GetTapWinnings(int amount){
		// Setup zeroes this on each enable, so it only counts if set while the popup is open.
		tapWinnings = amount;
	}

	public int CalculateTotal(){
		return currentBonus + moreGamesBonus + tapWinnings + vipBonus;

	}

	void GetVipBonus (){
		
		// Level 25 maps to index 24, while levels 1 to 24 index directly.
		int vipLevel = (VipHandler.Instance.GetVIPLevel() == 0) ? 0 : (VipHandler.Instance.GetVIPLevel() == 25) ? VipHandler.Instance.GetVIPLevel() - 1: VipHandler.Instance.GetVIPLevel() ;
		// Example: currentBonus 1000 at VIP level 5 reads tier 50, giving 1000 * 50 * 0.01 = 500;
		// the int cast truncates any fraction.
		float percentToAdd = currentBonus * vipBonusTier[vipLevel] * 0.01f;
		
		vipBonus = (int) percentToAdd;
		
	}


	void CountUpLoginBonus(){

		// Each CountUp step reveals the next group when done: login, VIP, more games, tap for
		// chips, bottom.
		NGUITools.SetActive(LoginBonusGrp, true);
		
		if (currentState == States.TIMER) {

			// In TIMER state there is no amount to count, so the bonus icons are turned off and
			// the next group is shown at once.
			var icons =  GetComponentsInChildren<DynamicCreditsIcon>();

			foreach(DynamicCreditsIcon icon in icons) {
				if(icon.LoginBonus){
					icon.ToggleCreditsIcon(false);
				}
			}

			NGUITools.SetActive(VIPBonusGrp, true);

		}
		else{
			StartCoroutine(CountUp((decimal)currentBonus, LoginBonusLabel, VIPBonusGrp));
		}

	}

	void CountUpVipBonus(){
		if (currentState == States.TIMER) {
						var icons = GetComponentsInChildren<DynamicCreditsIcon>();
		
						foreach (DynamicCreditsIcon icon in icons) {
								if (icon.VipBonus) {
										icon.ToggleCreditsIcon(false);
								}
						}
			NGUITools.SetActive(MoreGamesGrp, true);
				} else {
						StartCoroutine(CountUp((decimal)vipBonus, VIPBonusLabel, MoreGamesGrp));	
						}

	}

	void CountUpMoreGamesBonus(){
		if (currentState == States.TIMER) {
						var icons = GetComponentsInChildren<DynamicCreditsIcon>();
		
						foreach (DynamicCreditsIcon icon in icons) {
								if (icon.MoreGamesBonus) {
										icon.ToggleCreditsIcon(false);
								}
						}
			NGUITools.SetActive(TapForChipsGrp, true);
				
				} else {
						StartCoroutine(CountUp((decimal)moreGamesBonus, MoreGamesBonusLabel, TapForChipsGrp));	
				}
	}
	
	void CountUpTapWinnings(){
		StartCoroutine(CountUp((decimal)tapWinnings, TapForChipsLabel, BottomGrp));	
	}
	
	void SlideUpCollectButton(){
		NGUITools.SetActive(BottomGrp, true);
	}

	IEnumerator CountUp(decimal targetAmount, UILabel amtLabel, GameObject LabelGrp){

		// This is a rate per second, scaled by deltaTime each frame. Example: a target of 300
		// gives 400 per second, about 6.7 per frame at 60 fps, which finishes in roughly 45
		// frames.
		var incrementPerFrame  = targetAmount/(decimal)countDuration;
		var startAmt = 0m;
		
		// A target of zero skips the loop and shows the next group on the first call.
		while (startAmt < targetAmount){
			startAmt += incrementPerFrame* (decimal)Time.deltaTime;
			amtLabel.text = startAmt.ToString(Game.numberFormat);
			yield return null;
		}
		
		// The last step can overshoot, so the label is set to the exact target.
		startAmt = targetAmount;
		amtLabel.text = startAmt.ToString(Game.numberFormat);		
		NGUITools.SetActive(LabelGrp, true);
	}

	public void IncreaseBonusButtonClick (GameObject sender){

		MoreGamesBonusManager.Instance.GoIncreaseBonus (true);

	}

	enum States{
		TIMER,
		COLLECT
	}

	void SetLocalNotificationsForBonusCollect()
	{
		LocalNotificationsPlugin.KillNotification(NotificationType.BONUS_CREDITS);
		// The previous reminder is cleared first, so only one is pending, and this one fires 5
		// seconds after the next bonus becomes due.
		LocalNotificationsPlugin.PostNotification(NotificationType.BONUS_CREDITS, DateTime.UtcNow.AddSeconds(Economy.periodicIntervalSeconds+5), null);			
	}
}
