/*
 * Runs the in-game debug panel as a scene-wide singleton. Awake registers the instance and hides
 * the level selector, cancel background and draggable contents. Start copies the live values of
 * the first DragRigidbody and UICarousel into sliders, remembers the window's rest position and
 * sets the time-scale slider. Slider handlers map a 0–1 slider value to a tuning range and write
 * it back to the component and its label. Button handlers change player credits, level, timers,
 * sales and purchases. Showing moves the window to a fixed x and adds a cancel background; hiding
 * moves it back and deactivates the contents 0.2 s later.
 */
using System;
using UnityEngine;

public class DebugTweakPanel : MonoBehaviour
{
	//---------------------------------------------
	// Show/Hide Panel Vars
	//---------------------------------------------
	public float draggableCenterPositionX = 420.0f;
	public UICamera camera;
	public UIDraggablePanel draggablePanel;
	public Transform draggableRoot;
	/// <summary>
	/// Captured in Start and restored by ResetWindowPosition whenever the window is dismissed.
	/// </summary>
	private Vector3 draggableDefaultPosition;
	public Transform levelSelector;
	
	//---------------------------------------------
	// Reel Speed Panel Vars
	//---------------------------------------------
	private float minReelSpinSpeed = 0.5f;
	private float maxReelSpinSpeed = 4.0f;
	public UISlider reelSpeedSlider;	// slider controller
	public UILabel reelSpeedLabel;		// slider value display
	
	//---------------------------------------------
	// Time Scale Panel Vars
	//---------------------------------------------
	private float minTimeScale = 0.1f;
	private float maxTimeScale = 10.0f;
	public UISlider timeScaleSlider;	// slider controller
	public UILabel timeScaleLabel;		// slider value display
	
	//---------------------------------------------
	// Drag Rigidbody Tweaks Panel Vars
	//---------------------------------------------
	private  DragRigidbody dragRigidbody;
	private  UICarousel carousel;
	/// <summary>
	/// Shared scale for all drag and carousel sliders: slider value × 100 gives the tuning value,
	/// and tuning value / 100 gives the slider position.
	/// </summary>
	private float maxDragTweak 	= 100.0f;
	
	public UISlider springTweakSlider;
	public UISlider damperTweakSlider;
	public UISlider dragTweakSlider;
	public UISlider angularDragTweakSlider;

	public UILabel springTweakLabel;
	public UILabel damperTweakLabel;
	public UILabel dragTweakLabel;
	public UILabel angularDragTweakLabel;
	private float minDragTweak 	= 0.0f;
	/// <summary>
	/// Values read at startup, which ResetDragTweaks restores.
	/// </summary>
	private float _spring 		= 0.0f;
	private float _damper 		= 0.0f;
	private float _drag 		= 0.0f;
	private float _angularDrag 	= 0.0f;

	//---------------------------------------------
	// Carousel Tweaks Panel Vars
	//---------------------------------------------
    public UISlider carouselDamperSlider;
	public UISlider carouselVCutoffSlider;
	public UISlider carouselVSnapSlider;
	public UISlider carouselSnapVSlider;
	public UISlider carouselNonDragSpringSlider;

	public UILabel carouselDamperLabel;
	public UILabel carouselVCutoffLabel;
	public UILabel carouselVSnapLabel;
	public UILabel carouselSnapVLabel;
	public UILabel carouselNonDragSpringLabel;
	
	/// <summary>
	/// Carousel values read at startup, which ResetCarouselTweaks restores.
	/// </summary>
	private float _cDamper			        = 0.0f;
	private float _vCutOff			        = 0.0f;
	private float _VSnap			        = 0.0f;
	private float _SnapV			        = 0.0f;
	private float _nonDrag			        = 0.0f;

    //---------------------------------------------
    // ChangeWindow and Cancel Panel Code
    //---------------------------------------------
    public GameObject cancelBG;

    private static DebugTweakPanel _instance; 
	
	private bool doubleUpBool = false;
	/// <summary>
	/// Counts calls to ToggleDoubleUpCheat so that the first call can be swallowed.
	/// </summary>
	private int timesCalled;
	public UIPanel DebugLanguageSelector;
	[Header("Auto Show On Company Devices")]
	public bool autoShowInLobby = false;
	public bool autoShowInGame = false;
	
	/// <summary>
	/// Falls back to a scene search when the cached reference is null or refers to a destroyed
	/// object, and returns null when no panel is in the scene.
	/// </summary>
	public static DebugTweakPanel Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(DebugTweakPanel)) as DebugTweakPanel;
			}
			return _instance;
		}
	}
	
	void Awake ()
	{
		// Only the first panel to wake registers itself; a later duplicate does not replace it.
		if (_instance == null) {
			_instance = this;
		}
		
		// Outside the editor and company devices the panel deactivates itself, but the rest of
		// Awake still runs.
		if (!AllowedDevices.CompanyDevice () && !Application.isEditor)
        {
			NGUITools.SetActiveSelf (gameObject, false);
		}
		
		NGUITools.SetActive (levelSelector.gameObject, false);
		NGUITools.SetActive (cancelBG, false);
		// Clicking the background behind the centred window dismisses it.
		UIEventListener.Get (cancelBG.gameObject).onClick += CancelBGOnClick;
		NGUITools.SetActive (draggablePanel.gameObject, false);
    }
	
	// Use this for initialization
	void Start () 
	{
		InitializeDragSliders ();
		InitializeCarouselSliders ();
		// Must be read before the window is first centred, because ResetWindowPosition returns the
		// root to this position.
		draggableDefaultPosition = draggableRoot.localPosition;
		InitReelSlider ();
		InitTimeScaleSlider ();
		
		// The two flags are checked one after another. With both set, in the main menu the second
		// call passes false, which resets the window and schedules its contents to hide.
		if (AllowedDevices.CompanyDevice ()) {
			if (autoShowInLobby) {
				ShowDebugTweakPanel (Game.currentScene == Game.GameScenes.mainMenu);
			}
			if (autoShowInGame) {
				ShowDebugTweakPanel (Game.currentScene == Game.GameScenes.game);
			}
		}
	}
	
	public void CancelBGOnClick (GameObject sender)
	{
		ResetWindowPosition ();
	}
	
	public void ShowLevelSelector ()
	{
		ShowLevelSelector (true);
	}
	
	/// <summary>
	/// Passing false hides only the selector and leaves the camera active.
	/// </summary>
	public void ShowLevelSelector (bool state)
	{
		if (state) {
			NGUITools.SetActive (camera.gameObject, true);
		}
		NGUITools.SetActive (levelSelector.gameObject, state);
	}
	
	/// <summary>
	/// True activates the root and the camera. False does not deactivate them; it returns the
	/// window to rest and hides the draggable contents after a delay.
	/// </summary>
	public void ShowDebugTweakPanel (bool state)
	{
		if (state) {
			NGUITools.SetActive (draggableRoot.gameObject, state);
			NGUITools.SetActive (camera.gameObject, state);
		}
		
		if (!state) {
			ResetWindowPosition ();
		}
	}
	
	public void ShowLanguageSelector (bool state)
	{
		NGUITools.SetActive (DebugLanguageSelector.gameObject, state);
	}
	
	/// <summary>
	/// Unlike ShowDebugTweakPanel(true), this also activates the draggable contents and the cancel
	/// background before sliding the root to the centre x.
	/// </summary>
	public void CenterWindowPosition ()
	{
        ShowDebugTweakPanel (true);
        
        NGUITools.SetActive (draggablePanel.gameObject, true);
		NGUITools.SetActive (cancelBG, true);
		draggableRoot.localPosition = new Vector3 (draggableCenterPositionX, draggableDefaultPosition.y, draggableDefaultPosition.z);
	}
	
	private void ResetWindowPosition ()
	{
		NGUITools.SetActive (cancelBG, false);
		draggableRoot.localPosition = draggableDefaultPosition;
        // Cancelling first means repeated dismissals restart the 0.2 s timer instead of queuing
        // several hides. Invoke runs on scaled time, so at time scale 0.1 the delay is 2 real
        // seconds.
        CancelInvoke ("HideContents");
		Invoke ("HideContents", 0.2f);
	}
	
	private void HideContents ()
	{
		NGUITools.SetActive (draggablePanel.gameObject, false);
	}
	
	private void OnResetPlayerButtonClicked ()
	{
		DebugGame.ResetPlayer ();
		ResetWindowPosition ();
	}
	
	private void OnResetFreePurchaseButtonClicked ()
	{
		// Clears the free-item flag and the purchase total, then rebuilds the store tabs so they
		// reflect the reset.
		PlayerPrefs.SetInt ("player_got_free_item", 0);
		
		App.Player.TotalPurchase = 0f;
        
		StoreViewUI.Instance.RefreshTabs ();
	}
	
	private void OnLevelDownButtonClicked ()
	{
		// The level changes by one with no clamp here, then is saved and the level label
		// refreshed.
		App.Player.level--;
		App.Player.SaveState ();
		PlayerScore.Instance.UpdatePlayerLevelText ();
	}
	
	private void OnLevelUpButtonClicked ()
	{
		App.Player.level++;
		App.Player.SaveState ();
		PlayerScore.Instance.UpdatePlayerLevelText ();
	}

    private void OnMinus50PercentButtonClicked ()
    {
        // Halves credits and rounds down to a whole multiple of the first bet. For example, 1,050
        // with a bet of 100 gives 525 / 100 = 5.25, which truncates to 5, so 500. A bet of 0 makes
        // the decimal division throw DivideByZeroException.
        decimal credits = Math.Truncate (App.Player.credits / 2 / Economy.getBet (0)) * Economy.getBet (0);
        PlayerScore.Instance.SetCredits (credits);
        App.Player.SaveState ();
        NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
    }

    private void OnPlus50PercentButtonClicked ()
    {
        // Same rounding after scaling by 1.5: 1,050 gives 1,575, which becomes 15.75, then 15, so
        // 1,500.
        decimal credits = Math.Truncate (App.Player.credits * 1.5m / Economy.getBet (0)) * Economy.getBet (0);
        PlayerScore.Instance.SetCredits (credits);
        App.Player.SaveState ();
        NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
    }

    private void OnSetInitCreditsButtonClicked ()
	{
		// Each credit button sets, saves and then posts UpdatePlayerStats, so listeners refresh
		// after the new total is stored.
		PlayerScore.Instance.SetCredits ((decimal)Economy.initialCredits);
		App.Player.SaveState ();
		NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
	}
	
	private void OnIncCurrentBetCreditsButtonClicked ()
	{
		PlayerScore.Instance.SetCredits (App.Player.credits + SlotsEngine.Instance.machine.currentPlayPrice);
		App.Player.SaveState ();
		NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
	}
	
	private void OnIncCurrentBetX10CreditsButtonClicked ()
	{
		PlayerScore.Instance.SetCredits (App.Player.credits + SlotsEngine.Instance.machine.currentPlayPrice * 10);
		App.Player.SaveState ();
		NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
	}
	
	private void OnDecCurrentBetCreditsButtonClicked ()
	{
		// Clamped at zero. For example, 30 credits minus a play price of 50 gives 0, not -20.
		PlayerScore.Instance.SetCredits (Math.Max (App.Player.credits - SlotsEngine.Instance.machine.currentPlayPrice, 0));
		App.Player.SaveState ();
		NotificationCenter.DefaultCenter.PostNotification (this, "UpdatePlayerStats");
	}
	
	private void OnSetReturningUserButtonClicked ()
	{
		// Stores a last-login time eight days back, using the current culture's date format. The
		// span passed on is measured from a new UtcNow, so it is slightly over eight days.
		DateTime date = DateTime.UtcNow.AddDays (-8);
		PlayerPrefs.SetString ("player_last_login", date.ToString ());
		SlotsRNGGod.setReturningUser (DateTime.UtcNow - date);
	}
	
	void InitReelSlider ()
	{
		float sliderRange = maxReelSpinSpeed - minReelSpinSpeed;
	}
	
	void ReelSpeedSliderChange ()
	{
		float sliderRange = maxReelSpinSpeed - minReelSpinSpeed;
		// Maps the slider to reel speed for display only; the value is shown with two decimals and
		// is not applied anywhere here.
		float ReelSpeed = ( reelSpeedSlider.sliderValue * sliderRange ) + minReelSpinSpeed;
		reelSpeedLabel.text = ReelSpeed.ToString ("0.00");
    }
	
	private void InitializeDragSliders ()
	{
		// Uses the first DragRigidbody found in the scene. If there is none, the drag sliders keep
		// their authored positions and every drag handler returns early.
		dragRigidbody = (DragRigidbody)FindObjectOfType (typeof(DragRigidbody));
		if (dragRigidbody == null)
            return;
		
		_spring = dragRigidbody.spring;
		_damper = dragRigidbody.damper;
		_drag = dragRigidbody.drag;
		_angularDrag = dragRigidbody.angularDrag;
		
		// A spring of 25, for example, places the slider at 0.25.
		springTweakSlider.sliderValue = dragRigidbody.spring / maxDragTweak;
		damperTweakSlider.sliderValue = dragRigidbody.damper / maxDragTweak;
		dragTweakSlider.sliderValue = dragRigidbody.drag / maxDragTweak;
		angularDragTweakSlider.sliderValue = dragRigidbody.angularDrag / maxDragTweak;
		
		springTweakLabel.text = dragRigidbody.spring.ToString ();
		damperTweakLabel.text = dragRigidbody.damper.ToString ();
		dragTweakLabel.text = dragRigidbody.drag.ToString ();
		angularDragTweakLabel.text = dragRigidbody.angularDrag.ToString ();
	}
	
	private void OnSpringSliderChange ()
	{
		if (dragRigidbody == null) 
            return;
		
		// The inverse of the startup mapping: slider 0.25 gives 25, which is written to the
		// rigidbody and the label.
		float sliderValue = springTweakSlider.sliderValue * maxDragTweak;
		dragRigidbody.spring = sliderValue;
		springTweakLabel.text = sliderValue.ToString ();
	}
	
	private void OnDamperSliderChange ()
	{
		if (dragRigidbody == null) 
            return;
		
		float sliderValue = damperTweakSlider.sliderValue * maxDragTweak;
		dragRigidbody.damper = sliderValue;	
		damperTweakLabel.text = sliderValue.ToString ();
	}
	
	private void OnDragSliderChange ()
	{
		if (dragRigidbody == null) 
            return;
		
		float sliderValue = dragTweakSlider.sliderValue * maxDragTweak;
		dragRigidbody.drag = sliderValue;	
		dragTweakLabel.text = sliderValue.ToString ();
	}
	
	private void OnAngularDragSliderChange ()
	{
		if (dragRigidbody == null) 
            return;
		
		float sliderValue = angularDragTweakSlider.sliderValue * maxDragTweak;
		dragRigidbody.angularDrag = sliderValue;
		angularDragTweakLabel.text = sliderValue.ToString ();
	}
	
	/// <summary>
	/// Moves the sliders back to the stored originals, then runs each handler so the rigidbody and
	/// labels receive the same values. Without a DragRigidbody the sliders still move, but the
	/// handlers do nothing.
	/// </summary>
	private void ResetDragTweaks ()
	{
		springTweakSlider.sliderValue = _spring / maxDragTweak;
		damperTweakSlider.sliderValue = _damper / maxDragTweak;
		dragTweakSlider.sliderValue = _drag / maxDragTweak;
		angularDragTweakSlider.sliderValue = _angularDrag / maxDragTweak;
		
		OnSpringSliderChange ();
		OnDamperSliderChange ();
		OnDragSliderChange ();
		OnAngularDragSliderChange ();
	}
	
	private void InitializeCarouselSliders ()
	{
		// Uses the first UICarousel in the scene. Its hinge spring damper and four velocity or
		// strength fields are read with the same 0–100 mapping as the drag sliders.
		carousel = (UICarousel)FindObjectOfType (typeof(UICarousel));
		if (carousel == null)
            return;
		
		_cDamper = carousel.hingeJoint.spring.damper;
		_vCutOff = carousel.springCutOffVelocity;
		_VSnap = carousel.springSnapAtVelocity;
		_SnapV = carousel.springSnapVelocity;
		_nonDrag = carousel.nonDragSpringStrength;
		
		carouselDamperSlider.sliderValue = carousel.hingeJoint.spring.damper        / maxDragTweak;
		carouselVCutoffSlider.sliderValue = carousel.springCutOffVelocity           / maxDragTweak;
		carouselVSnapSlider.sliderValue = carousel.springSnapAtVelocity             / maxDragTweak;
		carouselSnapVSlider.sliderValue = carousel.springSnapVelocity               / maxDragTweak;
		carouselNonDragSpringSlider.sliderValue = carousel.nonDragSpringStrength    / maxDragTweak;
		
		carouselDamperLabel.text = carousel.hingeJoint.spring.damper.ToString ();
		carouselVCutoffLabel.text = carousel.springCutOffVelocity.ToString ();
		carouselVSnapLabel.text = carousel.springSnapAtVelocity.ToString ();
		carouselSnapVLabel.text = carousel.springSnapVelocity.ToString ();
		carouselNonDragSpringLabel.text = carousel.nonDragSpringStrength.ToString ();
	}
	
	private void OnCarouselDampChange ()
	{
		if (carousel == null) 
            return;
		
		float sliderValue = carouselDamperSlider.sliderValue * maxDragTweak;
		// JointSpring is a struct returned by value, so it must be copied, changed and assigned
		// back for the hinge to see the new damper.
		JointSpring tempSpring = carousel.hingeJoint.spring;
		tempSpring.damper = sliderValue;
		carousel.hingeJoint.spring = tempSpring;
		carouselDamperLabel.text = sliderValue.ToString ();
	}
	
	private void OnCarouselVCutOffChange ()
	{
		if (carousel == null) 
            return;
		
		float sliderValue = carouselVCutoffSlider.sliderValue * maxDragTweak;
		carousel.springCutOffVelocity = sliderValue;
		carouselVCutoffLabel.text = sliderValue.ToString ();
	}
	
	private void OnCarouselVSnapChange ()
	{
		if (carousel == null) 
            return;
		
		float sliderValue = carouselVSnapSlider.sliderValue * maxDragTweak;
		carousel.springSnapAtVelocity = sliderValue;
		carouselVSnapLabel.text = sliderValue.ToString ();
	}
	
	private void OnCarouselSnapVChange ()
	{
		if (carousel == null) 
            return;
		
		float sliderValue = carouselSnapVSlider.sliderValue * maxDragTweak;
		carousel.springSnapVelocity = sliderValue;
		carouselSnapVLabel.text = sliderValue.ToString ();
	}
	
	private void OnCarouselNonDragSpringChange ()
	{
		if (carousel == null) 
            return;
		
		float sliderValue = carouselNonDragSpringSlider.sliderValue * maxDragTweak;
		carousel.nonDragSpringStrength = sliderValue;
		carouselNonDragSpringLabel.text = sliderValue.ToString ();
	}
	
	/// <summary>
	/// Restores the carousel in the same way as ResetDragTweaks: the sliders are set first, then
	/// each handler pushes its value and label.
	/// </summary>
	private void ResetCarouselTweaks ()
	{
		carouselDamperSlider.sliderValue = _cDamper / maxDragTweak;
		carouselVCutoffSlider.sliderValue = _vCutOff / maxDragTweak;
		carouselVSnapSlider.sliderValue = _VSnap / maxDragTweak;
		carouselSnapVSlider.sliderValue = _SnapV / maxDragTweak;
		carouselNonDragSpringSlider.sliderValue = _nonDrag / maxDragTweak;
		
		OnCarouselDampChange ();
		OnCarouselVCutOffChange ();
		OnCarouselVSnapChange ();
		OnCarouselSnapVChange ();
		OnCarouselNonDragSpringChange ();
	}
	
	void OnUseMotionBlurChecked (bool state)
	{
	}
	
	/// <summary>
	/// The amount comes from the sender object's name, parsed with the current culture. A button
	/// named "-500" removes 500. A name that does not parse leaves 0, so nothing changes, though
	/// the name is still logged.
	/// </summary>
	public void AdjustCredits (GameObject sender)
	{
		float val = 0f;
		float.TryParse (sender.name, out val);
		if (val > 0f) {
			PlayerScore.Instance.AddCredits ((decimal)val, 0f, false, true);
		} else if (val < 0f) {
			PlayerScore.Instance.RemoveCredits ((decimal)Mathf.Abs (val));
		}
		Debug.Log (sender.name);
	}
		
	public void ShowButtonLevelLoaderDebuggers ()
	{      
        Debug.Log ("Button Level Loaders no longer exist!");
    }
	
	public void ResetBonusCollect ()
	{
		Debug.Log ("Reseting bonus collect (last_daily_credits)");
		
		if (App.Player == null){
			Debug.LogError("App.Player is null");
			return;
		}
		// Set lastDailyCredit date to be yesterday.
		App.Player.last_daily_credits = DateTime.Today.AddHours(-4);
		App.Player.SaveState();
		
		if (null != BonusCollect.Instance) {
			BonusCollect.Instance.SetUpState();
		}
	}
	
	public void ResetMachineLevels ()
	{
		// If no MachineLeveling instance is returned, nothing is reset.
		MachineLeveling ml = InstantiatorManager.GetInstanceOfType ("MachineLeveling", false, null) as MachineLeveling;
		if (ml != null) {
			ml.resetAllMachines ();
		}
	}
	
	public void IncreaseMachineLevel ()
	{
        MachineLeveling ml = InstantiatorManager.GetInstanceOfType ("MachineLeveling", false, null) as MachineLeveling;
		if (ml) {
			ml.increaseMachineLevel ();
		}
	}
	
	public void DecreaseMachineLevel ()
	{
		MachineLeveling ml = InstantiatorManager.GetInstanceOfType ("MachineLeveling", false, null) as MachineLeveling;
		if (ml) {
			ml.decreaseMachineLevel ();
		}
	}

    public void ResetQueensFavor ()
    {
		QueensFavorManager.Instance.ResetFavor();
		Debug.Log ("Reseting queen's Favor");
    }
	
	public void ToggleDoubleUpCheat ()
	{
		// The post-increment compares the old count. On the first call 0 < 1, so it returns. From
		// the second call onward the cheat toggles.
		if (timesCalled++ < 1) {
			return;
		}
		Game.DubZilch.CheatToggle ();
	}

	public void QueensAddWin()
    {
		QueensFavorManager.Instance.Gain50PercentProgress();
    }

    public void QueensSubtractSpin()
    {
		QueensFavorManager.Instance.Charge75PercentSpins();
	}
	
	public void DebugBackend ()
	{
		Debug.Log ("Debug Backend (SlotsApp)");
		// Reuses any DebugBackend in the scene, otherwise adds one to this object, then turns it
		// on.
		DebugBackend debugFX = FindObjectOfType (typeof(DebugBackend)) as DebugBackend;
		if (debugFX == null){
			debugFX = gameObject.AddComponent<DebugBackend>();
		}
		if (debugFX != null) {
			debugFX.activate = true;
		}
	}
	
	void DebugEvents ()
	{
		Debug.Log ("Debug Events");
		// When no AuditTracker exists, one is created on a new empty GameObject before being
		// activated.
		AuditTracker tracker = FindObjectOfType (typeof(AuditTracker)) as AuditTracker;
		if (tracker == null) {
			GameObject go = new GameObject ();
			go.AddComponent<AuditTracker> ();
			tracker = go.GetComponent<AuditTracker> ();
		}
		if (tracker != null) {
			tracker.activate = true;
		}
	}
	
	private void OnLevelSelectButtonClicked ()
	{
		ShowLevelSelector (true);
		// The selector opens while the tweak window slides back to rest.
		ShowDebugTweakPanel (false);
	}
	
	private void OnLanguageSelectButtonClicked ()
	{
		ShowLanguageSelector (true);
		ShowDebugTweakPanel (false);
	}
	
	private void OnDebugTweakPanelDontShowClicked ()
	{
		// DontShow sets a static flag that later instantiators also read, and it destroys the
		// instantiator's children.
		DebugTweakPanelInstantiator instantiator = FindObjectOfType<DebugTweakPanelInstantiator> ();
		if (instantiator) {
			instantiator.DontShow (true);
		}
	}
	
	void NextLanguage ()
	{
		int selectLanguage = 0;
		// Finds the index of the current language and moves to the next one, wrapping with modulo.
		// With 3 languages and the current one at index 2, 3 % 3 selects index 0. If no name
		// matches, index 0 is chosen. An empty array makes the modulo throw DivideByZeroException.
		for (int lang = 0; lang < Localization.instance.languages.Length; lang++) {
			if (Localization.instance.languages[lang].name == Localization.instance.currentLanguage) {
				selectLanguage = lang + 1;
			}
		}
		Localization.instance.currentLanguage =
			Localization.instance.languages [selectLanguage % Localization.instance.languages.Length].name;
		Debug.Log ("Set Language to " + Localization.instance.currentLanguage);
	}
	
	void ResetDailyGoals ()
	{
		DailyGoalsManager.Instance.QAHACKResetDailyGoals ();
	}

    public void ToggleScratcherIteration()
    {
        // The panel keeps its own toggle and copies it into the static flag on ScratchCardHandler.
        scratcherIterationToggle = !scratcherIterationToggle;
        ScratchCardHandler.toggleIter = scratcherIterationToggle;
    }

    private bool scratcherIterationToggle = false;

    //---------------------------------------------------------
    // Time Scale Panel
    //---------------------------------------------------------	
    private void InitTimeScaleSlider ()
    {
        float sliderRange = maxTimeScale - minTimeScale;
        // Inverts the slider mapping. A time scale of 1 gives (1 − 0.1) / 9.9 ≈ 0.091.
        timeScaleSlider.sliderValue = (Time.timeScale - minTimeScale) / sliderRange;
    }

    void TimeScaleSliderChange ()
    {
        float sliderRange = maxTimeScale - minTimeScale;
        float newtimeScaleValue = (timeScaleSlider.sliderValue * sliderRange) + minTimeScale;

        // Values strictly between 0.9 and 1.1 snap to exactly 1 and move the slider to match. For
        // example, 0.095 maps to 1.0405, so the scale becomes 1.00.
        if (newtimeScaleValue > 0.9f && newtimeScaleValue < 1.1f)
        {
            newtimeScaleValue = 1.0f;
            timeScaleSlider.sliderValue = (newtimeScaleValue - minTimeScale) / sliderRange;
        }

        timeScaleLabel.text = newtimeScaleValue.ToString ("0.00");
        Time.timeScale = newtimeScaleValue;
    }

    private void ThreeMinutesSales()
    {
        if (SalesHandler.Instance != null)
        {
            // Each call flips the timing flag, then resets the sales handler and expires the sale
            // window.
            SalesHandler.Instance.hackedTime = !SalesHandler.Instance.hackedTime;
            SalesHandler.Instance.Reset();
            SaleWindowManager.Instance.SaleExpired();
        }
    }

    private void ProgressSale()
    {
        if (SalesHandler.Instance != null)
        {
            // The first call turns on progression and starts hackedSale at 0. Later calls only
            // reset and expire, leaving hackedSale unchanged.
            if (SalesHandler.Instance.hackedProgression == false)
            {
                SalesHandler.Instance.hackedProgression = true;
                SalesHandler.Instance.hackedSale = 0;
            }
            SalesHandler.Instance.Reset();
            SaleWindowManager.Instance.SaleExpired();
        }
    }

    private void CollectSubscription()
    {
        SubscriptionHandler.Instance.CollectWithServer(true);
    }

    private void PurchaseNoAds()
    {
        // The product id is looked up from config under the noAdsUpgrade key.
        App.Purchases.Purchase(App.Config.Key("noAdsUpgrade"));
    }

    private void PurchaseSecondJackpotWedge()
    {
        App.Purchases.Purchase(SpinWheelPurchaseHandler.jackpotWedgeId);
    }

    private void ResetMoreGamesClick()
    {
        Debug.LogWarning("CS: RESET MORE GAMES");
        App.Player.Properties.ResetLastMoreGames();
    }
}
