using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup that spins a wheel of coin wedges, awards the rolled result and can play a jackpot
/// count-up over the wheel.
/// </summary>
public class BonusWheelWindow : ConnectionlessPopupSingleton<BonusWheelWindow>
{
	public UIRadialGrid grid;
	public GameObject   wedge;
	public int			count = 20;				// Number of wedges in grid to be populated by list if coins
	public int			rotations = 2;			// Number of spins to make around ellipse
	public float		startForce = -36f;		// Starting kick to simulate dynamic spinning
	public float		stage1Duration = 3f;	// The time spent in this stage
	public GoEaseType	spinStage1Type;			// Motion blur stage
	public float		stage2Duration = 3f;	// The time spent in this stage
	public GoEaseType	spinStage2Type;			// Main rotation for n spins
	public GoEaseType	spinStage3Type = GoEaseType.Punch; // Ease out on last result to simulate dynamic spin
	public float		stopForce = 36f;		// Ending stop to simulate dynamic spinning
	public float		stage3Duration = 3f;	// The time spent in this stage
	public GameObject	spinButton;				// The button to pull it all together :)
	public Color		idleSpinColor = Color.green;	// When user does not have a spin
	public Color		activeSpinColor = Color.white;	// When user does have a spin (default color from editor)
	private List<BonusWheelWedge> BWW = new List<BonusWheelWedge>();	// List of wedges
	public UILabel		numSpinsLabel;			// UILabel to display the user spin count
	public UILabel		timeLabel;
	public LightEffects	lightEffects;
	public GameObject	wheelGroup;				// The wheel group
	public GameObject	storeGroup;				// The store group
	public GameObject	winGroup;				// The win group
	public GameObject	addJackpotGroup;		// Avaiable when users can add jackpot to wheel
	public GameObject	wedgeHighlight;			// Wedge highlight, moved on reset
	public GameObject	spinButtonGlow;
	public UISprite		spinButtonSprite;
	public ParticleSystem	coinLauncher;

	public GameObject	closeButton;
	public GameObject	buyButton;

	private GoTweenChain	tweenChain;
	private bool			isSpinning = false;

	public bool IsSpinning
	{
		get{ return isSpinning; }
	}

	public AudioClip wheelSpinSound;
	public AudioClip wheelStopSound;
	public AudioClip wheelWinSound;

	private AudioSource wheelSpinLooping;

	// Jackpot
	public UILabel      jackpotLabel;
	private int         dailyJackpotTotal = 0;
    private bool        jackpotClaimed    = false;
    public  LightEffects jplightEffects;
    public GameObject    jackpotGroup;
	public GameObject	 jackpotButton;

	// Slot Coin
	public float 		countDuration = 5.0f;	// Number of seconds for demo
	public float 		finalResultsDuration = 1.5f;
	private decimal		currentValue;

    public UILabel coinLabel;

	public decimal CurrentValue 
	{ 
		get
		{ 
			return currentValue; 
		}
		set
		{
			currentValue = value;
			UpdateCoinLabel(currentValue);
		}
	}

	private AudioSource countUpSound;

	public TweenPosition jackpotTweenPos;

	void Awake()
	{
		// Populate wedge list
		PopulateList();
	}

	void OnEnable()
	{
		Register();

		UpdateUI(null);

        // when activated, show wheel group
        SetActiveWinGroup(false);
		SetActiveCloseButton(true);
		SetActiveBuyButton(true);
		SetActiveAddJackpotGroup(false);
		SetActiveAddJackpotButton(true);
		// on first activation check to see whether to default to store group or wheel group
		if (BonusWheelManager.Instance.openStoreFirst)
		{
			BonusWheelManager.Instance.openStoreFirst = false;
			SetActiveStoreGroup(true);
			SetActiveWheelGroup(false);
		}
		else
		{
			SetActiveStoreGroup(false);
			SetActiveWheelGroup(true);
		}

		// Started once the groups are switched, so the lights are active.
		lightEffects.ChangeState(LightEffects.STATE.IDLE);
	}

	void Start()
	{
		SetJackpot();
		PrepareWheel();
	}

	void Update()
	{
		UpdateSpinTimeLabel();

		if (winGroup.activeSelf)
		{
			winGroup.transform.localRotation = grid.transform.localRotation;
		}
	}

	void OnDisable()
	{
		Unregister();
		lightEffects.ForceStopAllAnimations();
	}

	/// <summary>
	/// Builds count wedges once under the grid; PrepareWheel assumes wheelOrder has at least
	/// BWW.Count entries.
	/// </summary>
	private void PopulateList()
	{
		for(int i = 0; i < count; i++)
		{
			BonusWheelWedge wedgeInstance = NGUITools.AddChild(grid.gameObject, wedge).GetComponent<BonusWheelWedge>();

			BWW.Add(wedgeInstance);
		}

		grid.Reposition();
	}

	/// <summary>
	/// Fills each wedge from wheelOrder and records, per grade, the grid rotation that lands that
	/// wedge at the pointer and the highlight rotation over it.
	/// </summary>
	public void PrepareWheel()
	{
		// Cached grade list
		BonusWheelManager.WedgeGrade[]	wedgeGrades = BonusWheelManager.Instance.wedgeGrades;
		List<decimal> wheelOrder = BonusWheelManager.Instance.wheelOrder;
		
		for(int i = 0; i < BWW.Count; i++)
		{
			int gradeIndex = BonusWheelManager.Instance.GetGradeIndexFromValue(wheelOrder[i]);
			
			BWW[i].SetWedge(wedgeGrades[gradeIndex].value, wedgeGrades[gradeIndex].uniqueName,wedgeGrades[gradeIndex].textColor, wedgeGrades[gradeIndex].effectColor, wedgeGrades[gradeIndex].wedgeColor, wedgeGrades[gradeIndex].frameColor);
			
			// The grid rotation that brings this wedge to the top is 90 minus its own angle.
			// Example: a wedge at 50 degrees needs 40; one at 180 gives -90, wrapped to 270.
			float degrees = 90.0f - BWW[i].transform.localRotation.eulerAngles.z;
			
			// Wraps negatives into 0..360 but leaves values between -1 and 0 as they are, so a
			// near-zero result stays near zero.
			if(degrees <= -1.0f)
			{
				degrees += 360.0f;
			}
			
			// A grade on several wedges keeps the angle of the last wedge with that value in
			// wheelOrder.
			wedgeGrades[gradeIndex].angle = degrees;
			wedgeGrades[gradeIndex].highlightAngle = BWW[i].transform.localRotation.eulerAngles.z; 
		}
		
		// Resting position shows grade 0, the jackpot grade, at the pointer.
		grid.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,wedgeGrades[0].angle));	
	}

	private void Register()
	{
		UIEventListener.Get(spinButton).onClick += SpinButtonClick;
		base.gameObject.AddEventListener("BonusWheelUpdateUI", BonusWheelManager.Instance.gameObject, UpdateUI, 1);
	}

	private void Unregister()
	{
		UIEventListener.Get(spinButton).onClick -= SpinButtonClick;
		base.gameObject.RemoveEventListener("BonusWheelUpdateUI", BonusWheelManager.Instance.gameObject, UpdateUI);
	}

	private void SpinButtonClick(GameObject sender)
	{
		Spin();
	}

	private void OnCloseButton()
	{
		NGUITools.SetActive(gameObject, false);
	}

	private void OnBuyButton()
	{
		SetActiveStoreGroup(true);
		SetActiveWheelGroup(false);
	}

	/// <summary>
	/// Handler for BonusWheelUpdateUI events; the argument is not read, so OnEnable passes null.
	/// </summary>
	private void UpdateUI(IEventObject ieObject)
	{
		SetActiveAddJackpotButton(!BonusWheelManager.Instance.HasPurchasedJackpotWedge);

		UpdateSpinCountLabel(BonusWheelManager.Instance.NumberOfSpins);
	}

	private void UpdateSpinTimeLabel()
	{
		timeLabel.text = Localization.Localize("next_free_spin")+ "\n" + BonusWheelManager.Instance.TimerMessage;
	}

	private void UpdateSpinCountLabel(int spins)
	{
		numSpinsLabel.text = spins.ToString();

		ChangeSpinButtonColor();
	}

	/// <summary>
	/// With spins left, an idle wheel gets the glow and idleSpinColor to invite a spin; with none,
	/// the glow is off.
	/// </summary>
	private void ChangeSpinButtonColor()
	{
		if(BonusWheelManager.Instance.NumberOfSpins > 0)
		{
			if(isSpinning)
			{
				spinButtonSprite.color = activeSpinColor;
				SetActiveSpinGlow(false);
			}
			else
			{
				spinButtonSprite.color = idleSpinColor;
				SetActiveSpinGlow(true);
			}
		}
		else
		{
			spinButtonSprite.color = activeSpinColor; //not idleSpinColor
			SetActiveSpinGlow(false);
		}
	}

	private void SetJackpot()
	{
		// Jackpot amount is the value of grade 0, which DetermineWin compares the spin result
		// against.
		dailyJackpotTotal   = BonusWheelManager.Instance.wedgeGrades[0].value;
		jackpotLabel.text   = dailyJackpotTotal.ToString("#,##0");
	}

	/// <summary>
	/// Runs three chained tweens on the grid: a relative kick by startForce, an absolute turn to
	/// rotations full turns plus the target angle, and a relative punch by stopForce.
	/// </summary>
	private void Spin()
	{
		// With no spins and no spin running, a click goes to the buy button instead.
		if(BonusWheelManager.Instance.NumberOfSpins <= 0 && !isSpinning)
		{
			buyButton.SendMessage("OnClick");
			return;
		}	
		
		SetActiveWinGroup(false);
		SetActiveCloseButton(false);
		SetActiveBuyButton(false);
		SetActiveAddJackpotButton(false);
		
		// Set before the button updates run so SetActiveAddJackpotButton keeps the jackpot button
		// hidden for the spin.
		isSpinning = true;

		// Calculate win
		Economy.rollBonusWheel();

		// The roll must happen before the target angle is read, since the landing wedge comes from
		// the result.
		int gradeIndex = BonusWheelManager.Instance.GetGradeIndexFromValue(Economy.bonusWheelResult);

		BonusWheelManager.WedgeGrade wedgeGrade = BonusWheelManager.Instance.wedgeGrades[gradeIndex];
		
		// Get the target angle
		float toValue = wedgeGrade.angle;
		
		wedgeHighlight.transform.localRotation = Quaternion.Euler(new Vector3(0,0,wedgeGrade.highlightAngle));
		
		lightEffects.ForceStopAllAnimations();
		
		// Deduct spin
		BonusWheelManager.Instance.RemoveSpins(1);

		// Disabling the collider stops a second click from starting a new chain mid-spin.
		ToggleSpinCollider(false);

		// Determine revolutions
		float dRotations = (360f * rotations);
		
		// Create tween chain
		tweenChain = new GoTweenChain();
		
		// Define our charge stage
		GoTweenConfig chargeSpin = new GoTweenConfig()
			.localEulerAngles(new Vector3(0, 0, startForce), true)
			.setEaseType(spinStage1Type) 
			.onComplete(chargeComplete =>
			            {
							lightEffects.ChangeState(LightEffects.STATE.ACTION);
			            });
		
		// Define our match stage
		GoTweenConfig matchSpin = new GoTweenConfig()
			.localEulerAngles(new Vector3(0, 0, dRotations + toValue), false)
			.setEaseType(spinStage2Type)
			.onComplete(spinStage2Complete =>
			            {	            
							DetermineWin();
			            });
		
		// Define our punch spin
		GoTweenConfig punch = new GoTweenConfig()
			.localEulerAngles(new Vector3(0, 0, stopForce), true)
			.setEaseType(spinStage3Type) 
			.onComplete(punchComplete =>
			            {
								// Snaps to the exact target to discard whatever offset the punch
								// tween leaves.
								OnSpinComplete(toValue);
			            });
		
		// Set the chain pipeline
		tweenChain.append(new GoTween(grid.gameObject.transform, stage1Duration, chargeSpin))
			.append(new GoTween(grid.gameObject.transform, stage2Duration, matchSpin))
				.append(new GoTween(grid.gameObject.transform, stage3Duration, punch));
		
		// auto remove when all tweens complete
		tweenChain.autoRemoveOnComplete = true;
		
		// go tween
		tweenChain.play();

		wheelSpinLooping = SoundManager.PlaySFX(wheelSpinSound, true, 0, float.MaxValue,float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
	}

	/// <summary>
	/// Awards credits and saves only after all three tween stages finish.
	/// </summary>
	private void OnSpinComplete(float angle)
	{
		DailyGoalsManager.sendEvent(GoalType.Collect, 1, 1);

		grid.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));

		ToggleSpinCollider(true);

		lightEffects.ChangeState(LightEffects.STATE.IDLE);

		// Award win
		PlayerScore.Instance.AddCredits(Economy.bonusWheelResult);		
		App.Player.SaveState();
		// Reset buttons and states
		isSpinning = false;

		SetActiveWinGroup(false);
		SetActiveCloseButton(true);
		SetActiveBuyButton(true);
		SetActiveAddJackpotButton(true);

		ChangeSpinButtonColor();

		if(FeatureLocker.Instance.HasFeature("CLUBS") && FeatureLocker.IsFeatureUnlocked("CLUBS", 10))
		{
			ClubManager.contribute(ClubManager.ClubPointsEarned_CollectBonus, ContributionCondition.BONUS_COLLECT);
		}
	}

	private void StopWheelSound()
	{
		// Skips the stop call when the looping source was never created.
		if(wheelSpinLooping)
		{
			SoundManager.StopSFXObject(wheelSpinLooping);
		}

		SoundManager.PlaySFX(wheelStopSound, false, 0, float.MaxValue,float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
		SoundManager.PlaySFX(wheelWinSound, false, 0.3f, float.MaxValue,float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
	}

	/// <summary>
	/// Runs between the main turn and the punch, so the win display and sounds start as the wheel
	/// settles.
	/// </summary>
	private void DetermineWin()
	{
		// Check to see if we won the jackpot
		if(Economy.bonusWheelResult == dailyJackpotTotal)
		{
			SetActiveJackpotWin(true);
		}
		
		coinLauncher.Play();
		
		SetActiveWinGroup(true);

		StopWheelSound();
	}

	private void ToggleSpinCollider(bool isActive)
	{
		spinButton.collider.enabled = isActive;
	}

	private void SetActiveWinGroup(bool isActive)
    {
        NGUITools.SetActive(winGroup, isActive);
    }

	private void SetActiveCloseButton(bool isActive)
	{
		NGUITools.SetActive(closeButton, isActive);
	}

	private void SetActiveBuyButton(bool isActive)
	{
		NGUITools.SetActive(buyButton, isActive);
	}

	private void SetActiveWheelGroup(bool isActive)
	{
		NGUITools.SetActive(wheelGroup, isActive);
	}

	private void SetActiveStoreGroup(bool isActive)
	{
		NGUITools.SetActive(storeGroup, isActive);
	}

	private void SetActiveAddJackpotGroup(bool isActive)
	{
		NGUITools.SetActive(addJackpotGroup, isActive);
	}

	private void SetActiveSpinGlow(bool isActive)
	{
		NGUITools.SetActive(spinButtonGlow, isActive);
	}

	// Show or reset the jackpot display
	private void SetActiveJackpotWin(bool isActive)
	{
		if(isActive)
		{
			ShowJackpot();
			// Show a displat
		}
		else
		{
			// Reset the display
			CloseJackpot();
		}
	}

	/// <summary>
	/// The argument only matters while idle and before the jackpot wedge is bought; otherwise the
	/// button is always hidden.
	/// </summary>
	private void SetActiveAddJackpotButton(bool isActve)
	{
		if(isSpinning)
		{
			NGUITools.SetActive(jackpotButton, false);
		}
		else
		{
			// If they already bought the top wedge, don't show the button
			if(BonusWheelManager.Instance.HasPurchasedJackpotWedge)
			{
				NGUITools.SetActive(jackpotButton, false);
			}
			else
			{
				NGUITools.SetActive(jackpotButton, isActve);
			}
		}
	}

	private void AddSpinCheat()
	{
		if(Application.isEditor)
		{
			BonusWheelManager.Instance.AddSpins(1);
		}
	}
	
	// Particle Coins
	public void Play(decimal targetValue)
	{
		StartCoroutine(DoEffect(targetValue));
	}
	
	private void UpdateCoinLabel(decimal currentValue)
	{
		coinLabel.text = currentValue.ToString(Game.numberFormat);
	}
	
	public IEnumerator DoEffect(decimal targetValue)
	{
		// Wait so we don't erase the number too soon
		yield return new WaitForSeconds(jackpotTweenPos.duration + jackpotTweenPos.delay + 0.1f);
		StartCountUp(targetValue);
	}
	
	private void StartCountUp(decimal targetValue)
	{
		currentValue = 0;
		StartCoroutine(CountUp(targetValue));
	}
	
	/// <summary>
	/// Counts from zero to the target over about countDuration seconds, scaled by frame time.
	/// Example: 5000 over 5 seconds adds 1000 per second.
	/// </summary>
	private IEnumerator CountUp(decimal targetValue)
	{
		decimal incrementPerFrame = (targetValue - currentValue)/((decimal)countDuration);
		
		while(currentValue < targetValue)
		{
			currentValue += incrementPerFrame * ((decimal)Time.deltaTime);
			UpdateCoinLabel(currentValue);
			yield return null;
		}
		
		// Punch big number
		GoTweenConfig punchConfiguration = new GoTweenConfig()
			.localPosition(new Vector3(0,10,0), false)
				.setEaseType(GoEaseType.Punch) 
					.onComplete(completed =>
					            {
									OnPunchComplete();
					            });
		
	    Go.to(coinLabel.transform, 0.5f, punchConfiguration);
		
		// The last frame can step past the target, so the exact value is set afterwards.
		currentValue = targetValue;
		UpdateCoinLabel(currentValue);			
	}

	private void OnPunchComplete()
	{
		// show a tween on reset window
		jackpotTweenPos.Play(false);

		// Hides the jackpot once the reverse tween has had time to run.
		Invoke("CloseJackpot", jackpotTweenPos.duration + jackpotTweenPos.delay);
	}

	private void ShowJackpot()
	{
		jackpotTweenPos.Reset();
		jackpotTweenPos.Play(true);
		NGUITools.SetActive(jackpotGroup, true);
		// Blanked so the previous amount is not shown during the delay before counting.
		coinLabel.text = string.Empty;
        jplightEffects.Idle1();
		Play(dailyJackpotTotal);
	}

	private void CloseJackpot()
	{
        jplightEffects.ForceStopAllAnimations();
        NGUITools.SetActive(jackpotGroup, false);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }	
}
