/*
 * Tracks the player's credits and experience for the slot UI. Credit changes go to App.Player, and
 * a "UpdatePlayerStats" notification then tells displays to refresh. Experience gains are capped,
 * boosted by the rested pool and active specials, added to App.Player, and flagged for a level-up
 * that CheckForLevelUp applies later. The UpdateExperienceUI coroutine counts the shown experience
 * up toward the stored value, writing labels and the slider each frame. Collect-bonus
 * notifications add credits after a short delay and also feed the same amount into the rested
 * pool, which ApplyRest spends. Other code reaches the component through a static instance found
 * by scene search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerScore : MonoBehaviour
{
	private const int MAX_COUNT_TIME = 4;
	/// <summary>
	/// Filled by Instance or by Awake; Awake keeps the first component to wake if several exist.
	/// </summary>
	private static PlayerScore _instance;
	/// <summary>
	/// Static, so the value set through SetDisplayCredits is shared by every instance.
	/// </summary>
	private static decimal displayCredits = 0;
	private bool displayCreditsPaused = false;
	/// <summary>
	/// Experience currently shown by the bar and label; UpdateExperienceUI raises it toward
	/// App.Player.experience.
	/// </summary>
	private decimal displayExp = 0;
	/// <summary>
	/// Units per second for that count-up; recomputed at the start of each UpdateExperienceUI run.
	/// </summary>
	private decimal updateExpSpeed = 2;
	public decimal decimalDivider = 10;

	public static PlayerScore Instance
	{
		// Falls back to a scene search when nothing is cached; if none exists it logs an error and
		// returns null, so callers must cope with null.
		get
		{
			if (_instance == null ) {
				_instance = FindObjectOfType(typeof(PlayerScore)) as PlayerScore;
				if( _instance == null )
				{
					Debug.LogError("No PlayerScore present in " + Application.loadedLevelName);
				}
			}
			return _instance;
		}
	}	

	public bool spinOnMaxBet = false;
	public bool useDecimals = false;
	public bool forceFastExp = false;		// applies to levelUp test

	private bool ftuxOutOfCredits = true;

	private bool checkForLevelUp = false;
	public bool isLevelingUp { get { return checkForLevelUp; } }
	public static bool NewBetIsAvailable = false;
	private string localizedNextLevel = "Next Level:";
	public GameObject newBetShine;
	public bool usingCollectIncrease = false;

	/// <summary>
	/// While restedExp is above zero, ApplyRest multiplies gains by restedMult; collected bonuses
	/// refill restedExp.
	/// </summary>
	public static decimal restedMult = 2;
	public static decimal restedExp = 0;
	private float timeUntilCountUpComplete = 0.0f;

	public void Awake()
	{
		// Registers for three notifications whose names match handler methods of this class.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCollectBonus");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCollectMegaBonus");
		NotificationCenter.DefaultCenter.AddObserver(this, "FirstCoinHasReachedDestination");
		if (!_instance) {
			_instance = this;
		}
	}

	public void Start()
	{
		ClearNewBetAvailable();

		// Starts just below the stored value so the count-up loop in UpdateExperienceUI runs at
		// least once and writes the labels; with equal values the loop body would be skipped.
		displayExp = App.Player.experience - .01m;

		if (MonoSingleton<GameControlUI>.Instance != null) {
			StartCoroutine(UpdateExperienceUI(0f));	// Set level and exp bar BEFORE credits
		}

		localizedNextLevel = Localization.Localize("Next Level:", "");

		UpdateCreditsTextNow();
	}
	public void Update()
	{
		if (Application.isEditor)
		{
			if(Input.GetKeyDown(KeyCode.V))
			{
				Debug.LogError("VVVVVVVVVVVVVVVVVVVVV");
				// Editor-only test: V plays the coin-stack animation with a random amount from 5
				// to 49,999.
				MonoSingleton<GameControlUI>.Instance.coinStacks.PlayStackAnimation(Random.Range(5, 50000));
			}
		}
	}

	/// <summary>
	/// Clamps the balance into minCreds..maxCreds (minCreds wins if they cross), takes the given
	/// fraction, divides by the machine's base multiplier, then keeps only the two leading digits.
	/// Example: balance 12,345, percent 0.5, multiplier 1 gives 6,172.5; two divisions reach
	/// 61.725, truncation gives 61, and two multiplications return 6,100. Values under 100 are only
	/// truncated.
	/// </summary>
	public decimal GetBetFromPercentage(decimal percent, decimal minCreds, decimal maxCreds)
	{
		decimal clampedCredits = System.Math.Max(System.Math.Min(App.Player.credits, maxCreds), minCreds);
		decimal bet = clampedCredits * percent / MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.betBaseMult;
		
		int placesLeft = 0;
		while (bet >= 100) {
			bet /= 10;
			placesLeft++;
		}
		bet = System.Math.Truncate(bet);
		for(; placesLeft > 0; placesLeft--)
		{
			bet *= 10;
		}		
		return bet;
	}

	public static void SetDisplayCredits(decimal amt)
	{
		displayCredits = amt;
	}

	/// <summary>
	/// Tournament mode adds to the tournament score only, leaving player credits, tracking and
	/// notifications untouched. Otherwise the display value is synced to the current balance,
	/// credits are added at once, and only the notification and tracking wait updateDelay seconds.
	/// </summary>
	public void AddCredits(decimal amount, float updateDelay = 0f, bool tournamentMode = false, bool postNotification = true)
	{
		if (tournamentMode)
		{
			Game.tournamentPlayer.score += amount;
			return;
		}
		
		
		// temporary hack to fix shopping credits not showing up. displayCredits gets changed at some point
		displayCredits = App.Player.credits;
		
		App.Player.AddCredits(amount);
		if (updateDelay > 0) {
			StartCoroutine(yieldUpdatePlayerWithCredits(amount, updateDelay, postNotification));
		} else {
			UpdatePlayerWithCredits(amount, postNotification);
		}
	}

	private IEnumerator yieldUpdatePlayerWithCredits(decimal amount, float updateDelay, bool postNotifcation) {
		yield return new WaitForSeconds(updateDelay);
		UpdatePlayerWithCredits(amount, postNotifcation);
	}

	private void UpdatePlayerWithCredits(decimal amount, bool postNotification)
	{
		if (postNotification) {
			NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
		}
		// The tracker super property is refreshed even when the notification is skipped.
		App.Tracker.superProperty(Events.CURRENT_CREDITS, App.Player.credits.ToString());
	}

	public void RemoveCredits (decimal amount)
	{
		// Credits are removed before tracking; the try block keeps a tracking failure from
		// propagating, so the deduction stands and the error is logged.
		App.Player.AddCredits(-amount);

		UpdateCreditsDisplays(false);

		try
		{
			Dictionary<string, object> properties = new Dictionary<string, object>
			{
				{"Consumable Used", "Credits"},
				{"Count", amount.ToString()}
			};
			App.Tracker.track(Events.CREDITS_VALUE, properties);
			App.Tracker.superProperty(Events.CURRENT_CREDITS, App.Player.credits.ToString());
		}
		catch(System.Exception e)
		{
			Debug.LogError("Error / Exception while tracking in PlayerScore.RemoveCredits(" + amount + ")");
			Debug.LogException(e);
		}
	}

	public void SetCredits(decimal amount)
	{
		App.Player.SetCredits(amount);
		UpdateCreditsDisplays(false);
	}
	
	public void UpdateCreditsDisplays(bool animated = true, float updateDelay = 0f)
	{
		// Always posts "UpdatePlayerStats"; the low-credits prompt is closed only when a
		// GameControlUI exists and the balance is above its threshold.
		NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
		if (MonoSingleton<GameControlUI>.Instance != null && App.Player.credits > MonoSingleton<GameControlUI>.Instance.lowCreditsThreshold)
		{
			MonoSingleton<GameControlUI>.Instance.InvokeCloseCreditsPrompt(2f); //So it doesn't close right away if you run out and then win your way out
		}
	}

	public void UpdateCreditsTextNow() { UpdateCreditsDisplays(false); }

	public void creditsUpdatePause(bool state)
	{
		displayCreditsPaused = state;
	}
	
	public void creditsUpdateUnpause()
	{
		creditsUpdatePause(false);
	}
	
	
	private void updateCreditsTextNow()
	{
		
	}
	
	/// <summary>
	/// Spends the rested pool. When the pool covers the whole gain, the gain is multiplied and the
	/// pool shrinks by the unmultiplied gain; otherwise only the covered part gets the bonus. With
	/// restedMult 2 and a pool of 50: a gain of 20 becomes 40 and leaves 30; a gain of 80 becomes
	/// 80 + 50 = 130 and empties the pool.
	/// </summary>
	private decimal ApplyRest(decimal exp)
	{
		// A positive rubySymbolsPerSpinPercent empties the pool first, so no bonus applies.
		if (Economy.rubySymbolsPerSpinPercent > 0)
		{
			restedExp = 0;
		}

		if (restedExp <= 0) {
			return exp;
		}

		if (exp < restedExp) {
			restedExp -= exp;
			exp *= restedMult;
		} else {
			exp += (restedExp * (restedMult - 1));
			restedExp = 0;
		}
		return exp;
	}
	
	/// <summary>
	/// Sets the shown value and label at once without animation. The label shows a percent of the
	/// requirement when rubySymbolsPerSpinPercent is zero or below, otherwise the raw count.
	/// </summary>
	public void SetExp(decimal exp)
	{
		displayExp = exp;

		if (Economy.rubySymbolsPerSpinPercent <= 0)
		{
			// Floors to two decimals and caps at 100: a ratio of 0.123456 becomes 1234 / 100 =
			// 12.34%.
			MonoSingleton<GameControlUI>.Instance.expLabel.text = string.Format("{0:F2}%", Mathf.Min(Mathf.Floor(ExperiencePercent ()*10000) / 100, 100));
		}
		else
		{
			MonoSingleton<GameControlUI>.Instance.expLabel.text = displayExp.ToString("n0");
		}
	}
	
	public void AddExp(decimal exp)
	{
		// This prevents skipping levels on large XP awards by limiting total xp earned in a single spin
		// to the nextLevelReq * xpThrottle
		exp = System.Math.Min(exp, Economy.xpNeeded * Economy.xpThrottle);
		// The cap applies before the rested bonus and the multipliers, so the final gain can
		// exceed it; double and triple together give six times.
		exp = ApplyRest(exp);
		if (SpecialsManager.IsActive(SpecialsManager.double_xp))
		{
			exp *= 2;
		}
		if (SpecialsManager.IsActive(SpecialsManager.triple_xp))
		{
			exp *= 3;
		}
		if (Game.double_xp_spins > 0) {
			exp *= 2;
			// Each AddExp call uses up one double-XP spin.
			Game.double_xp_spins--;
		}
		if (forceFastExp)
		{
			// Half the requirement plus one, so two gains always cross it.
			exp = Economy.xpNeeded / 2 + 1;
		}
		
		App.Player.experience += exp;
		decimal diff = App.Player.experience - Economy.xpNeeded;
		// Only sets the flag; CheckForLevelUp must be called to apply the level.
		if (diff >= 0)
		{
			checkForLevelUp = true;
		}
		StartCoroutine(UpdateExperienceUI(0.8f));
	}
	
	/// <summary>
	/// Applies at most one level per call. Example: requirement 1,000 and experience 1,250 give
	/// diff 250; the level rises, Economy.setLevel runs, and experience becomes 250 unless that is
	/// above the requirement then in effect minus one, so the carry-over cannot trigger a second
	/// level at once. The flag is cleared whether or not a level was gained.
	/// </summary>
	public void CheckForLevelUp()
	{
		Player p = App.Player;
		decimal diff = p.experience - Economy.xpNeeded;
		if (diff >= 0)
		{
			// The bar refills from empty for the new level.
			displayExp = 0;

			p.level++;
			if (FeatureLocker.Instance.HasFeature("SECRET GIFT") && p.level == Economy.nextSecretCreditBonusLevel)
			{
				ConnectionlessPopupManager.EnableWindow<SecretGiftAnimation>(Priority.Normal, true);
			}
			
			Economy.setLevel(p.level);
			
			p.experience = System.Math.Min(diff, Economy.xpNeeded - 1);
			if (p.isNew)
			{
				// Tracking NEW-Player Levels
				if (p.level == 2)
				{
					{App.Tracker.track(Events.LEVEL_UP_2_FTUX);}
				}
				else if (p.level == 3)
				{
					{App.Tracker.track(Events.LEVEL_UP_3_FTUX);}
				}
				else if (p.level == 4)
				{
					{App.Tracker.track(Events.LEVEL_UP_4_FTUX);}
				}
				else if (p.level == 5)
				{
					{App.Tracker.track(Events.LEVEL_UP_5_FTUX);}
				}
				else if (p.level == 6)
				{
					{App.Tracker.track(Events.LEVEL_UP_6_FTUX);}
				}
				else if (p.level == 7)
				{
					{App.Tracker.track(Events.LEVEL_UP_7_FTUX);}
				}
				else if (p.level == 8)
				{
					{App.Tracker.track(Events.LEVEL_UP_8_FTUX);}
				}
				else if (p.level == 9)
				{
					{App.Tracker.track(Events.LEVEL_UP_9_FTUX);}
				}
				else if (p.level == 10)
				{
					{App.Tracker.track(Events.LEVEL_UP_10_FTUX);}
				}
			}
			if (p.level >= 7)
			{
				AchievementsManager.UnlockAchievement(AchievementsManager.SLOTS_REACH_LEVEL_7);
			}
			// Reports the amount addRewardsToPlayer grants, doubled under the double-reward
			// special; this method itself adds no credits.
			trackLevelUp(Economy.levelCreditBonus * (SpecialsManager.IsActive(SpecialsManager.double_levelup_reward) ? 2 : 1));

			NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelUp");

			// Show/Queue the Level Up Map if there is one.
			if (MapHandler.Instance != null)
			{
				MapHandler.Instance.QueueShowMap();
			}

			MonoSingleton<GameControlUI>.Instance.ShowLevelUpWindow(MapHandler.Instance == null);	// Hides it while the map is showing
			
			MonoSingletonSelfGenerating<SaveGameManager>.Instance.showSaveProgressAdvice();

			TryShowNewlyUnlockedMachine();

			TryShowGiftOrTeaser();

			if (Economy.incMaxBet)
			{
				BetPopupList.Instance.UpdateBetPopupChoices(false);
				Instance.SetNewBetAvailable();
			}

			// Saves after all level-up effects so the new level and the carried experience are
			// stored together.
			p.SaveState();
			StartCoroutine(UpdateExperienceUI(0));	// So that the level changes during level up
		}
		checkForLevelUp = false;
	}

	private void TryShowNewlyUnlockedMachine()
	{
		//either starter pack or CQ - no machines on those games
		if (Game.tournamentMode || Game.wasPlayingTournamentMode)
		{
			return;
		}

		string newMachineName = LevelManager.getNewlyUnlockedMachine(App.Player.level);
		// A null or empty name means no machine unlocks at this level.
		if (string.IsNullOrEmpty(newMachineName))
		{
			return;
		}

		NewMachineUnlockedWindow newMachineWindow = ConnectionlessPopupManager.GetWindow<NewMachineUnlockedWindow>();
		if (newMachineWindow && newMachineWindow.EnabledInThisGame())
		{
			//Queue the window to be open on close of the previous one, and don't replace current open window
			ConnectionlessPopupManager.EnableWindow<NewMachineUnlockedWindow>(OtherWindowsManager.WindowAttributes.DefaultPriorityIndex + 10, true);
			//Set the game machine name after making the window facteed
			newMachineWindow.SetGame(newMachineName);
		}

	}

	private void TryShowGiftOrTeaser()
	{
		// Queues the teaser only below level 5 and outside FairyTale.
		if (App.Player.level < 5 && SlotsApp.getGame() != SlotsApp.GameNames.FairyTale)
		{
			ConnectionlessPopupManager.EnableWindow<Level5GiftTeaser>(OtherWindowsManager.WindowAttributes.DefaultPriorityIndex + 20, true);
		}
	}

	public int addBonusIncreaseReward()
	{
		return 0;
	}
	
	public int addRewardsToPlayer()
	{
		// Add level bonus and free bonus credits
		int creditsRewarded = Economy.levelCreditBonus;
		if (SpecialsManager.IsActive(SpecialsManager.double_levelup_reward))
		{
			creditsRewarded *= 2;
		}
		// Credits are added at once; the returned amount is what was granted.
		App.Player.AddCredits(creditsRewarded);
		
		Debug.Log("addRewardsToPlayer");
		UpdateCreditsDisplays(true, 0.5f + 2f);

		return creditsRewarded;
	}

	public void trackLevelUp(int creditsRewarded)
	{
		string strLevel = App.Player.level.ToString();
		
		Dictionary<string, object> properties = new Dictionary<string, object>
		{
			{"Level", strLevel}
		};
		App.Tracker.track(Events.CURRENT_LEVEL, properties);
		App.Tracker.superProperty(Events.CURRENT_LEVEL, strLevel);
		App.Tracker.peopleProperty(Events.CURRENT_LEVEL, strLevel);

		// Reaching level 2 also sends FTUX_COMPLETED with a count of 1.
		if (App.Player.level == 2)
		{
			Dictionary<string, object> ftuxProperties = new Dictionary<string, object>
			{
				{"Count", "1"}
			};
			App.Tracker.track(Events.FTUX_COMPLETED, ftuxProperties);
		}
		Dictionary<string, object> creditsProperties = new Dictionary<string, object>
		{
			{"Amount", creditsRewarded.ToString()}
		};
		App.Tracker.track(Events.LEVELUP_CREDITS, creditsProperties);
	}

	public void ResetToDefaultLevel()
	{
		displayExp = 0;
		// The coroutine pauses at its first yield, so by the time it writes the labels the level
		// and experience below have already been reset.
		StartCoroutine(UpdateExperienceUI(0f));

		App.Player.level = 1;
		Economy.setLevel(1);
		// Subtracting the whole balance and adding 1,000 sets credits to exactly 1,000 through
		// AddCredits.
		App.Player.AddCredits(-App.Player.credits);
		App.Player.AddCredits(1000);
		App.Player.experience = 0;
		App.Player.TotalPurchase = 0;
		// Clear Special Feature artificial scatter/free spins
		App.Player.PLAYER_STATS.Remove("forcedScatter");
		App.Player.PLAYER_STATS.Remove("forcedMinigame");
		App.Player.PLAYER_STATS.Remove("forcedStairway");
		App.Player.PLAYER_STATS.Remove("forcedBigwin");
		
		CurrencyMode.resetData();

		if (QueensFavorManager.Instance)
		{
			QueensFavorManager.Instance.ResetFavor();
		}

		App.Player.SaveState ();
		
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
	}

	public void ResetPurchaseStatus()
	{
		App.Player.MaxItemPurchased = " ";
		App.Player.TotalPurchase = 0;
		App.Player.no_ads = 0;

		App.Player.SaveState();
	}

	public IEnumerator UpdateExperienceUI(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);		// Call .1f to update early during machine play
		MonoSingleton<GameControlUI>.Instance.expSliderEffect.StartEffect ();
		// Speed equals the gap per second (at least 1), so any gap of one or more closes in about
		// one second: a gap of 500 fills at 500 per second.
		updateExpSpeed = System.Math.Max(System.Math.Abs(App.Player.experience - displayExp), 1);
		// Counts only upward; if the shown value already exceeds the stored one, the loop is
		// skipped and only the final slider update runs.
		while(displayExp < App.Player.experience)
		{
			displayExp += (decimal)Time.deltaTime * updateExpSpeed;
			// The last step is clamped so the shown value never overshoots.
			if (displayExp > App.Player.experience) {
				displayExp = App.Player.experience;
			}
			if(MonoSingleton<GameControlUI>.Instance.expLabel)
			{
				if (Economy.rubySymbolsPerSpinPercent <= 0)
				{
					MonoSingleton<GameControlUI>.Instance.expLabel.text = string.Format("{0:F2}%", Mathf.Min(Mathf.Floor(ExperiencePercent ()*10000) / 100, 100));
				}
				else
				{
					MonoSingleton<GameControlUI>.Instance.expLabel.text = displayExp.ToString("n0");
				}
			}
			if(MonoSingleton<GameControlUI>.Instance.levelLabel)
			{
				MonoSingleton<GameControlUI>.Instance.levelLabel.text = App.Player.level.ToString("n0");
			}
			if(MonoSingleton<GameControlUI>.Instance.nextLevelLabel)
			{
				MonoSingleton<GameControlUI>.Instance.nextLevelLabel.text = Economy.xpNeeded.ToString("n0");
			}
			
			if(MonoSingleton<GameControlUI>.Instance.expSlider)
			{
				if(App.Player.experience > 0)
				{
					// The 0.01 floor keeps a visible sliver on the bar for any positive
					// experience.
					MonoSingleton<GameControlUI>.Instance.expSlider.sliderValue = Mathf.Max(ExperiencePercent (), .01f);
				}
				else
				{
					MonoSingleton<GameControlUI>.Instance.expSlider.sliderValue = 0;
				}
			}
			yield return null;
		}
		if(MonoSingleton<GameControlUI>.Instance.expSlider)
		{
			MonoSingleton<GameControlUI>.Instance.expSlider.sliderValue = Mathf.Max(ExperiencePercent (), .01f);
		}
		MonoSingleton<GameControlUI>.Instance.expSliderEffect.StopEffect ();
	}
	
	
	public void UpdatePlayerLevelText()
	{
		if(MonoSingleton<GameControlUI>.Instance.levelLabel)
		{
			MonoSingleton<GameControlUI>.Instance.levelLabel.text = App.Player.level.ToString("n0");
		}
		if(MonoSingleton<GameControlUI>.Instance.nextLevelLabel)
		{
			MonoSingleton<GameControlUI>.Instance.nextLevelLabel.text = Economy.xpNeeded.ToString("n0");
		}
	}
	
	/// <summary>
	/// Ratio of shown, not stored, experience to the requirement, never negative; it can pass 1
	/// when experience exceeds the requirement before CheckForLevelUp runs.
	/// </summary>
	public float ExperiencePercent()
	{
		return Mathf.Max((float)(displayExp / Economy.xpNeeded), 0);
	}

	/// <summary>
	/// The amount comes from the notification's "amount" entry, or the periodic bonus when there is
	/// no data; a MachineLeveling instance, if found, replaces it with its own total. Credits
	/// arrive after 0.6 s without a stats notification, and the same amount goes into the rested
	/// pool.
	/// </summary>
	public void OnCollectBonus(Notification notification)
	{
		Debug.Log("OnCollectBonus notification");
		int bonusAmount = 0;
		if(notification.data != null)
		{
			bonusAmount = (int) notification.data["amount"];
		}
		else
		{
			bonusAmount = Economy.periodicCreditBonus;	// in case some things was missed
		}
		MachineLeveling machineLeveling = InstantiatorManager.GetInstanceOfType("MachineLeveling", false, null) as MachineLeveling;
		if(machineLeveling != null)
		{
			bonusAmount = machineLeveling.getTotalBonus();
			machineLeveling.totalBonusCreditsShow = bonusAmount;
		}
		Debug.Log("adding bonus credits " + bonusAmount);
		AddCredits(bonusAmount, .6f, false, false);
		restedExp += bonusAmount;
	}
	
	/// <summary>
	/// Unlike OnCollectBonus, this needs notification data, adds the MachineLeveling extra bonus on
	/// top rather than replacing it, and posts the stats notification.
	/// </summary>
	public void OnCollectMegaBonus(Notification notification)
	{
		int bonusAmount = (int)notification.data["amount"];
		MachineLeveling machineLeveling = InstantiatorManager.GetInstanceOfType("MachineLeveling", false, null) as MachineLeveling;
		if(machineLeveling != null)
		{
			bonusAmount += machineLeveling.getTotalExtraBonus();
		}
		if(machineLeveling != null)
			machineLeveling.totalBonusCreditsShow = bonusAmount;
		
		Debug.Log("adding bonus credits " + bonusAmount);
		AddCredits(bonusAmount, .6f, false, true);
		restedExp += bonusAmount;
	}

	public void FirstCoinHasReachedDestination()
	{
		UpdateCreditsDisplays ();
	}

	public void UpdateCreditsByEvent()
	{
		UpdateCreditsDisplays(true, 0.0f);
	}
	
	/// <summary>
	/// The static flag is read elsewhere; the shine renderer, if assigned, mirrors it.
	/// </summary>
	public void SetNewBetAvailable()
	{
		NewBetIsAvailable = true;
		if (newBetShine)
		{
			newBetShine.GetComponent<Renderer>().enabled = true;
		}
	}
	
	public void ClearNewBetAvailable()
	{
		NewBetIsAvailable = false;
		if (newBetShine)
		{
			newBetShine.GetComponent<Renderer>().enabled = false;
		}
	}
}
