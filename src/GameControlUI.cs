using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Scene controller for slot-machine UI; it reacts to NotificationCenter events registered in
/// Awake, which must be mirrored one for one in OnDestroy.
/// </summary>
public class GameControlUI : MonoSingleton<GameControlUI>
{
	public enum StartOrAwake
	{
		Awake,
		Start
	}
	
	public StartOrAwake initMenuWhen;

	public enum TimeSpeed {
		normal,
		fast,
		slow
	};


	
	private SlotsEngine slotsEngine;
	
	[HideInInspector]
	public MenuGrid menuGrid; // ref to menu grid in BV where all cells are stored
	
	public UIGrid slotsHeavenGrid; // ref to slots heaven grid object
	public TweenPosition slotsHeavenTP;
	public TweenAlpha slotsHeavenTA;
	private HideSpinControlsTween[] hideSpinControlsTweens;
		
	public UIButton powerSpinButton; // the button thats turns into a Power Up button
	public UIButton maxBetButton;
	
	public bool playingMinigameOutsideSpin = false;

	CarouselRecycler carouselRecycler;
	
	private BibleJackpot bibleJackPotInstance;

	[SerializeField]
	private decimal lowCreditsNormalThreshold = 0; // used when not using percentage bets, otherwise threshold is dead
	private int lowCreditsSquelchSpins = 0;
	public GameObject lowCreditsSlideDownPrompt;
	public GameObject notCreditsMaxBetPrompt;
	public bool notCreditsMaxBetPromptAppeared;
	public decimal lowCreditsThreshold
	{
		get
		{
			// With no bets defined the threshold is 0, so CheckLowCredits only fires when credits
			// are 0 or below; this also keeps Economy.getBet from being called with an empty bet
			// list.
			if (Economy.getBetCount() < 1)
			{
				// hack: no bets available so no threshold
				return 0;
			}
			else if (Economy.usingPercentageBets)
			{
				// returns now default bet OR my bet OR max bet line count checking the biggest value to return
				return Math.Max(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.currentPlayPrice, MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.PlayPriceForBetLevel(Economy.getBet(0)) * 5);
			}

			// the JIT cache - threshold should never change in game but just in case
			if (lowCreditsNormalThreshold == 0)
			{
				// returns now default bet OR my bet * 25. to nearest 10, max 5*default bet
				lowCreditsNormalThreshold = Math.Min(Math.Max(CurrencyMode.getCreditBetMode(), Economy.getBet(0)) * MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.betBaseMult * 10, Economy.getBet(Economy.getBetCount() - 1) * (decimal)0.5);
			}
			
			return lowCreditsNormalThreshold;
		}
	}

	private bool useReelGlow
	{
		get
		{
			return (slotsEngine.machine.type == SlotMachine.MachineType.ReelsOne || slotsEngine.machine.type == SlotMachine.MachineType.Tumble || slotsEngine.machine.type == SlotMachine.MachineType.Stacked) && slotsEngine.hasPowerSpins;
		}
	}

	public bool isPreviousStage
	{
		get
		{
			return previous;
		}
		set
		{
			previous = value;
		}
	}
	
	public bool WaitForCoinsToUpdateStats
	{
		get
		{
			// chrome logic: the count-up coin is sometimes slow... if we don't offset the force to balance, force-migration may stomp the
			// counting coins by refreshing coinstacks, and by that, the server balance. This addresses some of the balance
			// mistmatch errors appearing in dev.
			if (this.showCoinStacks == InGameCoinStacksOption.AllWins)     // chrome logic: enable CheckForMigration when the CoinDangle are on.
			{
				return true;
			}
			return false;
		}
	}

	public GeneralCoinStackManager coinStacks;
	public enum InGameCoinStacksOption
	{
		AllWins,
		BigWinsOnly
	}	
	public InGameCoinStacksOption showCoinStacks = InGameCoinStacksOption.AllWins;

	// power up charge display
	public UISlider powerUpSlider;
	private TweenColor chargingTweener;
	public UISprite powerUpSliderSprite;
	public UILabel powerUpSliderLabel;
	public UILabel powerUpChargingLabel;
	public UILabel powerUpChargingLabel2;

	public Color chargingColor = new Color(0.4f, 1f, 0.7f);
	public Color powerUpColor = new Color(1f, 0.6f, 0.3f);
	private bool showingPowerUpButton = false;
	public PowerSpinActivateChoice powerUpActivate;
	public GameObject[] powerUpReelGlowEffect;
	private bool playingReelGlowEffect = false;
	public ParticleSystem[] powerUpActivateEffect;
	public ParticleSystem[] powerUpSpinEffect;
	public PowerupPurchaseSucceededWindow powerupPurchaseSucceededWindow;

	public ParticleSystem scoreParticle;

	public HideDuringBonusSpins[] hideDuringBonusSpins;

	// exp
	[SerializeField] public UILabel levelLabel;
	[SerializeField] public UILabel expLabel;
	[SerializeField] public UISlider expSlider;
	[SerializeField] public SliderParticleEffect expSliderEffect;
	[SerializeField] public UILabel nextLevelLabel;
	
	public ParticleSystem particleBetExp;
	public ParticleSystem particleBetExpPortrait;
	public GameObject effectObjectBetExp;
	
	// free keys
	public UILabel freeKeysLabel;
	public ParticleSystem freeKeysParticle;
	public UITweener freeKeysHighlight;
	
	// free keys prompt
	public UIPanel freeKeyEarnedWindow;
	
	// main menu
	public UIPanel[] mainMenuUIPanels;
	
	// reel frame
	public UITweener ReelsFrameFreeSpin;

	// jackpot
	public UIJackpot uiJackPot;
	public UIJackpot uiJackPotFiveStars;
	
	// jackpot multiplier popup
	public JackpotMultiplierManager jpmMngr;
	
	// prefab for bible party bonus.
	public GameObject bPartyBonusScreenPrefab;
	private GameObject bPartyBonusScreenGO;

	// PRIVATE - the minigame
	private string miniGameLevelName = "MiniGame_Stairway";	
	private decimal minigameCachedBet = 1;

	// game objects that need to be turned off during a mini-game
	public GameObject[] deactivateDuringMiniGame;

	// minigame music complete
	private bool playingMinigameMusic = false;
	
	// background camera, for colors
	public Camera cameraBackground;

	public GameObject bonusSpinCount;
	public UILabel bonusSpinsRemainingLabel;
	
	/** Controls the fill of the five stars > free bonus spins bar.
     * 
     * re-write save state, sure, but the actual values need to be saved
     * and they won't be unless you set this values somewhere as a repo (app.player)...you could call
     * this the ui bar, but it's really the model.
     */
	[HideInInspector] public FiveStarFillBar fiveStarsFillBar;

	// gem bonus winnings
	public WinMessage freeSpin2XMM;
	public WinMessage freeSpin3XMM;
	public GameObject freeSpin2XLabel;
	public GameObject freeSpin3XLabel;
	
	// reel multiplier
	public UILabel multiplierLabel;
	private bool showingMultiplier = false;
	private decimal lastMultiplier = 1;

	// bet
	public Transform multiplierIcon;
	private UILabel multiplierIconLabel;

	// game intro animation state
	private bool firstEntryToGame = false;
	
	// controls the bet tips flow
	private bool betInit = false;
	private bool previous = false;
	private int lowBetCount;

	// FTUX Analytics
	private bool firstMaxBetEver = true;
	private bool firstBetChangeEver = true;
	private bool firstStairwayEver = true;

	// win message area UI
	public WinMessage winMessageUI;
	public WinMessageStack winMessageStack;

	public GameObject errorWindow;
	
	// PRIVATE - time multiplier
	private TimeSpeed timeSpeed;

	// double-up feature
	public GameObject doubleUpButton;

	// tournament UI
	public GameObject tournamentUI = null;	
	
	private PlayerExperienceBar playerExpBar;
	
	/// <summary>
	/// Every observer name added here has a matching RemoveObserver in OnDestroy; add or remove
	/// them in pairs.
	/// </summary>
	public void Awake()
	{	
		// register notifications
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinStarted");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinEnded");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnMiniGameComplete");
		NotificationCenter.DefaultCenter.AddObserver(this, "UpdatePlayerStats");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnReelsInitialized");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnPowerupPurchaseSucceeded");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnPowerUpCharge");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnPlayerCreditsCountingUp");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnServerSync");
		NotificationCenter.DefaultCenter.AddObserver(this, "ShowOutOfCredits");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnMachinesCreated");		// after machine creation this becomes active along with the variables.


		// Check the setup of the origin GameUI prefab in the editor
		if (Application.isEditor)
		{
			CheckGameUISetup();
		}

        // audio off
        if(PlayerPrefs.HasKey("AudioPlaybackEnabled") && PlayerPrefs.GetInt("AudioPlaybackEnabled") == 0)
        {
            AudioListener.volume = 0;
        }


		// The prompt object must start active in the scene; the logged message ties an inactive
		// prompt to collection-modified errors inside NotificationCenter.
		if (lowCreditsSlideDownPrompt && !lowCreditsSlideDownPrompt.activeSelf)
		{
			D.LogClientError("Low-Credits Top-Up Slide-Down is inactive on Awake(), this will cause NotificationCenter collection was modified errors. ", lowCreditsSlideDownPrompt.gameObject);
		}

		playerExpBar = FindObjectOfType<PlayerExperienceBar>();
		if(playerExpBar)
		{
			levelLabel = playerExpBar.levelLabel;
			expLabel = playerExpBar.percentLabel;
			expSlider = playerExpBar.slider;
			expSliderEffect = playerExpBar.sliderEffect;
			nextLevelLabel = playerExpBar.expUntilNextLevelLabel;
		}

		// create the top-level singleton transition if it's not there already
		if (MonoSingletonInstantiateFromResources<TransitionUI>.Instance == null)
		{
			D.LogClientError("Did not load any transition screen for this game", null);
		}
		
		// create slots sounds singleton if it's missing... make sure we always have a sounds singleton available.
		if (MonoSingletonInstantiateFromResources<SlotsSounds>.Instance == null)
		{
			D.LogClientError("SlotsSounds not created", null);
		}

		// initMenuWhen decides whether slotsEngine is fetched in Awake or Start; Start's
		// game-scene branch dereferences slotsEngine either way, so it must be set by then.
		if (initMenuWhen == StartOrAwake.Awake)
		{
			InitMachineLeveling();
			slotsEngine = MonoSingletonSelfGenerating<SlotsEngine>.Instance;
			InitMenu();
		}

		// register for carousel instance
		CarouselRecycler.RegisterForCarousel += OnCarouselRegister;
    }

	void OnDestroy()
	{
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnDataReady");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnSpinStarted");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnSpinEnded");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnMiniGameComplete");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "UpdatePlayerStats");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnReelsInitialized");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnPowerupPurchaseSucceeded");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnPowerUpCharge");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnPlayerCreditsCountingUp");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnServerSync");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "ShowOutOfCredits");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnMachinesCreated");
		CarouselRecycler.RegisterForCarousel -= OnCarouselRegister;
	}

	void OnCarouselRegister(CarouselRecycler carouselInstance)
	{
		// Only the default carousel is kept; other carousels registering first are passed over.
		if (carouselInstance.carouselID == "default")
		{
			CarouselRecycler.RegisterForCarousel -= OnCarouselRegister;
			carouselRecycler = carouselInstance;
		}
	}

	void InitMenu()
	{
		if (Game.currentScene == Game.GameScenes.mainMenu)
		{
			// start loading timer.
			MonoSingletonSelfGenerating<LoadTimer>.Instance.StartTimer("Creating Menu Items (Carousel/Grid)", true);
			
			if (MachineStateManager.Instance)
			{
				MachineStateManager.Instance.InitializeAndGenerateButtons();
			}
			else
			{
				SetupLegacyMenuSystems();
			}

			MonoSingletonSelfGenerating<LoadTimer>.Instance.StopTimer("Creating Menu Items (Carousel/Grid)");
		}
	}

	void InitMachineLeveling()
	{
		MachineLeveling machineLeveling = InstantiatorManager.GetInstanceOfType("MachineLeveling", false, onMachineLeveling) as MachineLeveling;
		if (machineLeveling)
		{
			machineLeveling.load();
		}
	}

	void onMachineLeveling(Component comp)
	{
		MachineLeveling machineLeveling = comp as MachineLeveling;
		if (machineLeveling)
		{
			machineLeveling.load();
		}
	}

	public void Start()
	{
		if (initMenuWhen == StartOrAwake.Start)
		{
			InitMachineLeveling();
			slotsEngine = MonoSingletonSelfGenerating<SlotsEngine>.Instance;
			InitMenu();
		}

		if (Game.currentScene == Game.GameScenes.mainMenu)
		{
			// show news flash
			NewsFlash.DataReady();
		}
		else
		if (Game.currentScene == Game.GameScenes.game)
		{
		    if (!maxBetButton)
		    {
		        GameObject maxBetButtonObjects = GameObject.FindGameObjectWithTag("MaxBet");

		        if (maxBetButtonObjects)
		            maxBetButton = maxBetButtonObjects.GetComponent<UIButton>();

		        if (!maxBetButton)
		            D.LogClientError("Max Bet Button not tagged or not plugged into GameControlUI", null);
		    }
		    
			betInit = false;
			hideSpinControlsTweens  = FindObjectsOfType<HideSpinControlsTween>();
			hideDuringBonusSpins = FindObjectsOfType<HideDuringBonusSpins>();
			// Invoked by name, so renaming checkHideCountInTime breaks this call silently.
			Invoke("checkHideCountInTime", 3);	// delay call necessary
			ToggleDoubleUpButton(false);
			
			// background color
			if (cameraBackground)
			{
				cameraBackground.backgroundColor = LevelManager.CurrentLevel.background*0.33f;
			}

			// power up charge
			if (powerUpSliderLabel)
			{
				powerUpSliderLabel.text = string.Empty;
			}

			// bonus spins
			if (slotsEngine.machine.GetTokenCount(SlotMachine.SpinType.BONUS) > 0)
			{
				BonusSpinMode(true);
			}
			UpdateBonusSpinsText();

			// gem bonus multiplier
			HideSpinXLabels(false);
			
			// get rid of ReelGlow effect
			foreach (GameObject ReelGlowEffect in powerUpReelGlowEffect)
			{
				ReelGlowEffect.renderer.enabled = false;
			}
			
			// mini game
			miniGameLevelName = "MiniGame_" + LevelManager.CurrentLevel.miniGame.ToString();
			
			// power up
			UpdatePowerUp();

			if (!coinStacks)
			{
				coinStacks = FindObjectOfType<GeneralCoinStackManager>();
			}
		}
	}
	void checkHideCountInTime()
	{
	}

	/**
	 * debugging only
	 */
	string doListDebugBonusHideList()
	{
		string str = string.Empty;
		foreach (HideDuringBonusSpins hidden in hideDuringBonusSpins)
		{
			str = str+hidden.gameObject.name + ", ";
		}
		return "GameControlUI Awake, hide during Bonus Spins List: " + str + " " + hideDuringBonusSpins.Length;
	}

	public void OnMachinesCreated()
	{
		if (carouselRecycler != null)
		{ 
			carouselRecycler.InitStartingObjects();
		}
		
		if (slotsHeavenGrid != null)
		{
			slotsHeavenGrid.Reposition();
			
			slotsHeavenTP.Play(true);
			slotsHeavenTA.Play(true);
		}
	}

	public void SetupLegacyMenuSystems ()
	{
		menuGrid = FindObjectOfType<MenuGrid>();

		// Since the slots games may be loaded directly in the editor, we need to insure the carousel is initialized.
		if (StageHandler.Instance != null)
		{
			StageHandler.Instance.InitializeMenu();
			int stageIndex = StageHandler.Instance.GetStageIndexFromLevel(App.Player.level);
			StageHandler.Instance.ShowStage(stageIndex);
			StageHandler.Instance.UpdateMenuItems(previous);
			if (previous)
			{
				previous = false;	// if this was set to true, let's set it back since we are now on the game scene.
			}
		}
	}
	
	public void OnReelsInitialized()
	{
		firstEntryToGame = true;
		Invoke("disableEntryToGame", 0.6f);
	}
	
	private void disableEntryToGame()
	{
		firstEntryToGame = false;
	}

	void InitializeJackPot()
	{
		// jack pot
		if (uiJackPot != null)
		{
			uiJackPot.jackPot = Game.jackpot;
			uiJackPot.ControlActiveState();
		}
		if (uiJackPotFiveStars != null)
		{
			uiJackPotFiveStars.jackPot = Game.jackpot;
			uiJackPotFiveStars.ControlActiveState();
		}
		
	}
	
	public void disableJackpotMultiplierPopup()
	{
		NGUITools.SetActive(jpmMngr.gameObject, false);	
	}

	public void updateJackpotMultiplierPopup()
	{
		// we don't want to show it if the intro animation is rolling.
		if (firstEntryToGame == false)
		{	
			// important show then update, else it looks sluggy.
			if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsRomance && jpmMngr != null && Game.jackpot != null)
			{
				NGUITools.SetActive(jpmMngr.gameObject, true);
				jpmMngr.scaleTween.Reset();
				jpmMngr.scaleTween.Play(true);
				jpmMngr.updateMultiplier((int) slotsEngine.machine.spinBetLevel);
				CancelInvoke("disableJackpotMultiplierPopup");
				// The popup hides itself 1.5 s after the latest update; cancelling first restarts
				// the timer on rapid bet changes.
				Invoke("disableJackpotMultiplierPopup", 1.5f);
			}
			else if ( jpmMngr != null && Game.jackpot != null )
			{
				// Jackpot Multiplier logic for games without level-based multiplier, like Fairy Tale and Christmas
			}
		}
	}
	
	public void UpdatePowerUp()
	{
		if (powerUpSlider)
		{
			// power_up_charge runs 0-100; example: 40 gives a slider value of 0.4.
			powerUpSlider.sliderValue = slotsEngine.power_up_charge / 100f;
		}
		
		// Fires only at exactly 100, not above it, and only while the button is hidden and the
		// current spin is not a free spin.
		if (slotsEngine.power_up_charge == 100 && !showingPowerUpButton && slotsEngine.machine.spinType != SlotMachine.SpinType.FREESPIN)
		{
			// no powerup popup for fairy tale
			if (SlotsApp.getGame() != SlotsApp.GameNames.FairyTale)
			{
				if (!slotsEngine.power_up_active)
				{
					ShowPowerUpActivate();
				}
			}
		}
	}
	
	public void PowerUpChargeCheat()
	{
		if (Application.isEditor)
		{
			// Sets 99 instead of 100, so the activate prompt is not shown yet; the next charge
			// completes it.
			slotsEngine.power_up_charge = 99;
			UpdatePowerUp();
		}		
	}
	
	public void ShowPowerUpActivate()
	{
		if (powerUpActivate)
		{
		    MonoSingleton<PowerupSelectionHandle>.Instance.QueueWindow();
		}

		if (ButtonAutoSpin.Instance)
		{
			ButtonAutoSpin.Instance.CancelAutoSpin();
		}
	}
	
	public void ShowPowerUpButton(bool state)
	{
		if (powerUpSlider && powerSpinButton)
		{
			showingPowerUpButton = state;
			NGUITools.SetActive(powerUpSlider.gameObject, !state);
			NGUITools.SetActive(powerSpinButton.gameObject, state);
			
			// While active, the slider ping-pongs between the charging and power-up colors every
			// 0.25 s; otherwise the tween is reset and the labels go back to the charging text.
			if (slotsEngine.power_up_active)
			{
				powerUpSliderSprite.color = chargingColor;
				chargingTweener = TweenColor.Begin(powerUpSliderSprite.gameObject, 0.25f, powerUpColor);
				chargingTweener.style = UITweener.Style.PingPong;
			}
			else
			{
				// make sure it's killed
				if (chargingTweener)
				{
					chargingTweener.Reset();
				}
				
				powerUpSliderSprite.color = chargingColor;
				powerUpSliderLabel.text = string.Empty;
				powerUpChargingLabel.text = "CHARGING";
				powerUpChargingLabel2.text = "CHARGING";
			}
		}
	}

	// power up start
	public void OnPowerUpStart()
	{
		SoundManager.Play(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.reels.powerSpinBackgroundLoop, true);
	}

	public void StopPowerUp()
	{
		// kill music
		SoundManager.StopMusic();
		
		// update power up
		UpdatePowerUp();
		
		// show charge button
		ShowPowerUpButton(false);
		HideMultiplier();

		// hide particle effects
		PlayReelGlowEffect(false);
	}

	public void PlayReelGlowEffect(bool state)
	{
		// The state is cached so repeated calls with the same value don't restart the particles.
		if (state != playingReelGlowEffect)
		{
			playingReelGlowEffect = state;
			
			foreach (GameObject ReelGlowEffect in powerUpReelGlowEffect)
			{
				ReelGlowEffect.renderer.enabled = state;
			}
			
			// add additional particle effects, like spark
			foreach (ParticleSystem sparkleParticle in powerUpSpinEffect)
			{
				if (state)
				{
					sparkleParticle.Play();
				}
				else
				{
					sparkleParticle.Stop();
				}
			}
		}
	}
	
	public void ShowLevelUpWindow(bool showActualWindow = true)
	{	
		if (showActualWindow)
			ShowLevelUpNow();
	}

	void ShowLevelUpNow()
	{
		if (playerExpBar == null)
		{
			// show standard level up message, or the further level in the one already up
			LevelupPopup popup = ConnectionlessPopupManager.GetWindow<LevelupPopup>();
			if (popup != null && popup.gameObject.activeInHierarchy)
				popup.TurnOn();
			else
				ConnectionlessPopupManager.EnableWindow<LevelupPopup>(1, true);
		}
		else
		{
			// new frictionless pop-ups
			playerExpBar.levelupFrictionless.TurnOn();
		}

		if (FeatureLocker.Instance.HasFeature("SECRET GIFT"))
		{
			// Do not show the level 5 bonus (or revert).
			return;
		}

		// special level 5 bonus
		if (App.Player.level == 5)
		{
			ConnectionlessPopupManager.EnableWindow<Level5GiftAward>(Priority.Normal, true);
		}
	}
	
	public void ShowFreeKeyEarnedWindow()
	{
		ConnectionlessPopupManager.EnableWindow<KeyEarnedWindow>(Priority.Normal, true);
	}

	public void FinishSpinResults() 
	{
		ShowSpinControls();
		TweenReelFrames(true);
	}
	
	public void HideSpinXLabels(bool isActive)
	{
		if (FreeSpinUI.Instance != null)
		{
			FreeSpinUI.Instance.Spin2xLabelSetActive(false);	// Always hide spinx labels at start.
			FreeSpinUI.Instance.Spin3xLabelSetActive(false);
		}
	}
	
	public void TweenReelFrames(bool playDirection)
	{
		if (ReelsFrameFreeSpin != null)
		{
			ReelsFrameFreeSpin.Play(playDirection);
		}
	}
	
	public void HideAllControls()
	{
		HideSpinControls();
		HideTopBar();
	}
	
	public void ShowAllControls()
	{
		ShowSpinControls();
		ShowTopBar();
	}
	
	public void HideSpinControls()
	{
		foreach (HideSpinControlsTween hsct in hideSpinControlsTweens)
		{
			hsct.Show(false, HideSpinControlsTween.ControlsType.SpinControls);
		}
	}
	
	public void ShowSpinControls()
	{
		foreach (HideSpinControlsTween hsct in hideSpinControlsTweens)
		{
			hsct.Show(true, HideSpinControlsTween.ControlsType.SpinControls);
		}
	}
	
	public void HideTopBar()
	{
		foreach (HideSpinControlsTween hsct in hideSpinControlsTweens)
		{
			hsct.Show(false, HideSpinControlsTween.ControlsType.TopStatusBar);
		}

		UIBYOCTournmanetHandler.HideTournamentHUD();
	}
	
	public void ShowTopBar()
	{
		foreach (HideSpinControlsTween hsct in hideSpinControlsTweens)
		{
			hsct.Show(true, HideSpinControlsTween.ControlsType.TopStatusBar);
		}

		UIBYOCTournmanetHandler.ShowTournamentHUD();
	}

	public void BonusSpinMode(bool state)
	{
		if (!bonusSpinCount)
		{
			D.LogClientError("bonusSpinCount is null in GameControlUI", gameObject);
			return;
		}

		foreach (HideDuringBonusSpins hideObject in hideDuringBonusSpins)
		{
			NGUITools.SetActive(hideObject.gameObject, !state);
		}
		// Double-up is hidden both when entering and when leaving bonus spin mode.
		ToggleDoubleUpButton(false);	// turn off the double up button during bonus spin
		NGUITools.SetActive(bonusSpinCount, state);
		UpdateBonusSpinsText();
	}
	
	public void UpdateBonusSpinsText()
	{
		if (bonusSpinsRemainingLabel)
		{
			bonusSpinsRemainingLabel.text = slotsEngine.machine.GetTokenCount(SlotMachine.SpinType.BONUS).ToString();
		}
	}

	public void OnDoubleBetPress()
	{
		slotsEngine.DoubleBetLevel();
	}
	
	public void OnMaxBetPress()
	{
		SetMaxBet();
	}
	
	public void SetMaxBet(bool setHighestAffordable = false)
	{
		// The call to set machine linelevel just needs to happen once when the machine switches over to the max line level / no fcult bets. 
		slotsEngine.machine.SetLineLevel(slotsEngine.machine.numberOfLines);

		//If a player is not able to purchase a bet that would be the max bet, set their bet to the highest they can afford instead. The max bet switch will know this and not switch to another machine.
		if (setHighestAffordable)
		{
			slotsEngine.SetHighestAffordableBet();
		}
		else
		{ 
			slotsEngine.SetMaxBetLevel();
		}
		ReelWinCycler.Instance.HideWinnings();

		// FTUX Analytics - do one time event for max bet (first time only)
		if (App.Player.isNew)
		{
			// The FTUX max-bet event is tracked at most once per instance, and only for new
			// players; others just clear the flag.
			if (firstMaxBetEver)
			{
				Dictionary<string,object> props = new Dictionary<string, object>();
				props.Add("Count", "1");
				App.Tracker.track(Events.MAX_BET_FTUX, props, false);

				firstMaxBetEver = false;
			}
		} 
		else {
			firstMaxBetEver = false;
		}
		
		ShowNotCreditsMaxBetPrompt();
	}

	public void OnHighestAffordableBetPress()
	{
		SetMaxBet(true);
	}

	public void ShowMultiplier()
	{
		// check if multiplier has changed
		if (slotsEngine.machine.creditWinningsMult != lastMultiplier)
		{
			if (useReelGlow)
			{
				PlayReelGlowEffect(true);
			}

			// save multiplier
			lastMultiplier = slotsEngine.machine.creditWinningsMult;
		}
		TweenReelFrames(false);
	}
	
	public void HideMultiplier()
	{
		// reset last multiplier
		lastMultiplier = 0;
		TweenReelFrames(true); 	
	}

	public void OnButtonGetMorePressed()
	{
		GeneralPurchaseWindow purchase = FindObjectOfType(typeof(GeneralPurchaseWindow)) as GeneralPurchaseWindow;
	}

	// called from button press
	public void OnPowerUpMultiplierPressed(int multiplier)
	{

		// hide winnings
		ReelWinCycler.Instance.HideWinnings();
		WinBoxes.Instance.DarkenReelsTimed(0.8f);

		// use powerups blindly, they get credited back in something goes wrong
		string powerUpName = "pu" + multiplier + "x";
		// The powerup is taken off the player before the mode starts; as the comment above says, it
		// is credited back elsewhere on failure.
		App.Player.Properties.RemovePowerup(powerUpName);
		
		// activate multiplier mode in slots engine
		slotsEngine.ActivatePowerupMode(multiplier);

		// show multiplier
		ShowMultiplier();
		
		// hide pu choice
		ShowPowerUpButton(false);
		
		// set power up label
		powerUpSliderLabel.text = multiplier + "X";
		powerUpChargingLabel.text = string.Empty;
		powerUpChargingLabel2.text = string.Empty;
		
		// activate power up particles
		foreach (ParticleSystem psActivateEffect in powerUpActivateEffect)
		{
			psActivateEffect.Play();
		}
	}
	
	// notification
	public void OnSpinStarted(Notification notification)
	{
		if (slotsEngine.power_up_active)
		{
			// update power up
			UpdatePowerUp();
		}
		
		// animate bet exp bar
		if (slotsEngine.machine.spinType == SlotMachine.SpinType.NORMAL)
		{
			// Paid spins feed the max-bet tip: a spin above the low bets restarts its count.
			bettingTipCheck(slotsEngine.machine.spinBetLevel);
			bettingTipSpinTracker(slotsEngine.machine.spinBetLevel);
			// animate portrait bar
			if (particleBetExpPortrait != null && UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait)
			{
				particleBetExpPortrait.Play();
			}
			else
			{
				// animate regular bar
				if (particleBetExp)
				{
					particleBetExp.Play();
				}

				if (effectObjectBetExp)
				{
					NGUITools.SetActive(effectObjectBetExp, true);
				}
			}
		}
		
		//update bonus spins remaining
		UpdateBonusSpinsText();

		// hide double Up Button 
		ToggleDoubleUpButton(false);
		
		// no bets available
		if (Economy.getBetCount() < 1)
		{
			return;
		}
		
		// check for achievement
		if (slotsEngine.machine.spinBetLevel >= Economy.getBet(Economy.getBetCount()-1) && slotsEngine.machine.spinLineLevel == slotsEngine.machine.numberOfLines)
		{
			// unlock achievement
			AchievementsManager.UnlockAchievement(AchievementsManager.SLOTS_MAX_BET);
		}
	}

	// notification
	public IEnumerator OnSpinEnded(Notification notification)
	{
		// hideSpinControlsTween bonus Spins label if needed
		if (slotsEngine.machine.spinType == SlotMachine.SpinType.BONUS && slotsEngine.machine.GetTokenCount(SlotMachine.SpinType.BONUS) <= 0)
		{
			BonusSpinMode(false);
		}

		// Counts down on every spin end and may go negative; ShowLowCreditsPrompt only suppresses
		// while it is above zero, so it must tick before CheckLowCredits below.
		lowCreditsSquelchSpins--;

		if (slotsEngine.machine.NextToken() == SlotMachine.SpinType.NONE)
		{
			CheckLowCredits();
		}

		// hide ReelGlow effect if the freespin feature was triggered
		if (slotsEngine.machine.freespinFeatureTriggered)
		{	
			PlayReelGlowEffect(false);
		}
		// show ReelGlow effect if we unstacked a power up free spin
		else if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN && slotsEngine.machine.NextToken() != SlotMachine.SpinType.FREESPIN)
		{
			PlayReelGlowEffect(slotsEngine.power_up_active);
		}
		// or current spin cost multiplier
		else if (slotsEngine.machine.creditWinningsMult > 1 && useReelGlow)
		{
			PlayReelGlowEffect(true);
		}

		if (slotsEngine.power_up_finished)
		{
			StopPowerUp();
		}

		// Show Double Up button
		if (Game.DubZilch.last_awarded_amount > 0 && slotsEngine.machine.NextToken() == SlotMachine.SpinType.NORMAL)
		{
			ToggleDoubleUpButton(true);
		}

		// Returns null rather than yielding, so nothing in this method waits between steps.
		return null;
	}
	
	// this is called from outside the system now (use playing without spin to go back to)
	public void OnMiniGameComplete(Notification notification)
	{
		// Only a minigame started outside a spin credits its value here; minigames inside a spin
		// are paid elsewhere.
		if (playingMinigameOutsideSpin)
		{
			PlayerScore.Instance.AddCredits(slotsEngine.machine.minigameCreditValue, 1.3f);
			playingMinigameOutsideSpin = false;
		}
		
		Game.playing_miniGame = false;
		
		// resume music
		if (playingMinigameMusic)
		{
			MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.music.Stop();

			// play game music
			if (slotsEngine.machine.NextToken() == SlotMachine.SpinType.FREESPIN)
			{
				if (LevelManager.CurrentLevel != null && LevelManager.CurrentLevel.soundSet != null)
				{
					SoundManager.Play(LevelManager.CurrentLevel.soundSet.freeSpinsMusic, true);
				}
			}
		}
		else
		{
			// only if there is no Free Spins token left (case of MiniGame triggered by Free Spins), show again the spin controls
			if (slotsEngine.machine.spinType != SlotMachine.SpinType.FREESPIN && slotsEngine.machine.NextToken() != SlotMachine.SpinType.FREESPIN) {
				ShowSpinControls();
			}
		}

		// resume main game
		ResumeMainGame();
		
		// show remaining bonus tokens (we don't want to show it on mini game complete, so we call this method only at the end of a bonusSpin)
		if (slotsEngine.machine.NextToken() == SlotMachine.SpinType.BONUS)
		{
			BonusSpinMode(true);
		}
	}

	// play mini game
	public void PlayMiniGame(string specificMiniGameName)
	{
		miniGameLevelName = specificMiniGameName;
		PlayMiniGame(0, false);
	}
	

	// play mini game
	public void PlayMiniGame(decimal minigamebet = 0, bool playingWithoutSpin = false)
	{
		// store
		playingMinigameOutsideSpin = playingWithoutSpin;
	
		// notification for tracking
		Dictionary<string, object> props = new Dictionary<string, object>();
		props.Add("Amount", 1);
		App.Tracker.track(Events.LOCATION_MINIGAME + " " + LevelManager.CurrentLevel.levelName, props, false);

		// show sequence
		ConnectionlessPopupManager.EnableWindow<WaitForMiniGameComplete>(Priority.Normal, true);
	}

	public void OnMiniGameWasTriggered()
	{
		// The playing_miniGame flag makes repeated triggers no-ops until OnMiniGameComplete clears
		// it.
		if (!Game.playing_miniGame)
		{
			Game.playing_miniGame = true;		

			// minigame plays have been triggered
			// increment the mini game plays daily goal
			DailyGoalsManager.sendEvent( GoalType.Play, 7, 1);

			// hide spin control
			HideSpinControls();
			
			// Pending invokes are cancelled first so a retrigger can't schedule the scene load or
			// sounds twice.
			CancelInvoke("PlayMiniGameDelayed");
			CancelInvoke("PlayMiniGameSound");
			CancelInvoke("PlayMiniGameMusic");
			Invoke("PlayMiniGameDelayed", 2);
			Invoke("PlayMiniGameSound", 0.33f);
			// Minigame music is skipped when free spins follow, so their music is not interrupted.
			if (slotsEngine.machine.NextToken() != SlotMachine.SpinType.FREESPIN)
			{
				Invoke("PlayMiniGameMusic", 1.33f);
			}
		}
	}


	private void PlayMiniGameSound()
	{
		MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.PlaySound(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.rewards.stairwayStartSound, "UI");
	}

	private void PlayMiniGameMusic()
	{
		// play minigame music
		playingMinigameMusic = MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.music.PlayByName(miniGameLevelName);
	}

	public void PlayMiniGameDelayed()
	{	
		// additive scene load
		Application.LoadLevelAdditive(miniGameLevelName);
	}
	
	// getter for delayed load call
	public string GetMiniGame()
	{
		return miniGameLevelName;
	}

	// notification
	public void OnDataReady(Notification notification)
	{
		PlayerScore.Instance.SetExp(App.Player.experience);
		StartCoroutine(PlayerScore.Instance.UpdateExperienceUI());
		
		// level label
		int level = App.Player.level;
		levelLabel.text = level.ToString();
		
		if(nextLevelLabel)
		{
			nextLevelLabel.text = Economy.xpNeeded.ToString("n0");
		}
		
		if (Game.currentScene == Game.GameScenes.game)
		{
			PlayerScore.Instance.CheckForLevelUp();
		}
		
		// The Bible jackpot is not set up when the previous scene was Bible_MainMenu; the callback
		// covers the case where the instance is created later.
		if (Game.lastSceneLoaded != "Bible_MainMenu")
		{	
			bibleJackPotInstance = InstantiatorManager.GetInstanceOfType("BibleJackpot", false, onBibleJackPotExists) as BibleJackpot;
			
			if (bibleJackPotInstance !=null)
			{
				bibleJackPotInstance.initBibleJackpotUI(Game.bibleJackpotLevelIndex);
			}
		}
		
		// general
		InitializeJackPot();
	}

	void onBibleJackPotExists(Component bibleJackpot)
	{
		bibleJackPotInstance = bibleJackpot as BibleJackpot;
		InitializeJackPot();
	}
	private void CheckLowCredits()
	{
		if (App.Player.credits <= lowCreditsThreshold)
		{
			// With an OOC flow present the prompt is always requested; without one, a ready
			// consolation award suppresses it.
			if (null != OOCFlow.Instance)
			{
				ShowLowCreditsPrompt(true);
			}
			else if (ConsolationAward.GetReadyToGrantLowCreditAward())
			{
				return;			// bonus is shown, they don't have any credits still... we don't want to show them the warning too.
			}
			else
			{
				// We need to show the hint if it is our graceful-warning, the server didn't gift the player or the conditions are not met.
				ShowLowCreditsPrompt(true);
			}
		}
		else
		{
			ShowLowCreditsPrompt(false);
		}
	}
	
	/// <summary>
	/// When this event is triggered, we need to act to show the OOC flow or other such behavior.
	/// </summary>
	/// <param name="notification">Notification.</param>
	public void ShowOutOfCredits(Notification notification = null)
	{
		if (null != OOCFlow.Instance)
		{
			OOCFlow.Show();
		}
		else
		{
			ConnectionlessPopupManager.EnableWindow<OutOfCreditsMessage>(Priority.Normal, true);
		}
	}

	public void HideMainMenuUI()
	{
		// tween main menu ui away
		for (int i = 0; i < mainMenuUIPanels.Length; i++)
		{
			TweenAlpha tween = TweenAlpha.Begin(mainMenuUIPanels[i].gameObject, 0.5f, 0);
			// The fade-out waits 1 s before starting; ShowMainMenuUI uses no delay so panels come
			// back at once.
			tween.delay = 1.0f;
		}
		
		// hide bonus collect
		BonusCollect bonusCollect = MonoSingleton<BonusCollect>.Instance;
		if (bonusCollect)
		{
			bonusCollect.DisableButton();
		}

		FullScreenManager.FireFullScreen();
	}

	public void ShowMainMenuUI()
	{
		// tween main menu ui in
		for (int i = 0; i < mainMenuUIPanels.Length; i++)
		{
			TweenAlpha tween = TweenAlpha.Begin(mainMenuUIPanels[i].gameObject, 0.5f, 1);
			tween.delay = 0;
		}
		
		// show bonus collect
		BonusCollect bonusCollect = MonoSingleton<BonusCollect>.Instance;
		if (bonusCollect)
		{
			bonusCollect.ShowButton();
		}
	}

	// Check for betting tips
	public void bettingTipCheck(decimal selection)
	{
		// Reference bet is the third bet if more than two exist, else the first; bets at or below
		// it count as low.
		decimal bet = (Economy.getBetCount() > 2 ? Economy.getBet(2) : Economy.getBet(0));
		
		if (selection > bet)
		{
			lowBetCount = 0;
		}
	}
	
	// Check for betting tips
	public void bettingTipSpinTracker(decimal betValue)
	{
		decimal bet = (Economy.getBetCount() > 2 ? Economy.getBet(2) : Economy.getBet(0));
		
		if (betValue <= bet)
		{
			lowBetCount++;
		}
	}

	public static bool bettingTipShownThisSession = false;
	public void showBettingTip()
	{
		// Tip needs 10 or more low-bet spins with no higher selection in between, once per session
		// (static flag), and never in SlotsHeaven.
		if (!bettingTipShownThisSession && lowBetCount >= 10 && SlotsApp.getGame() != SlotsApp.GameNames.SlotsHeaven)
		{
			MonoSingleton<UITutorialManager>.Instance.QueWindow(UITutorialManager.E_TYPE.MAXBET);
			
			bettingTipShownThisSession = true;	// we don't want to show it again on this devices play session.
			  
		}
		

	}

	// this is a temp function and should be replaced by proper message display scripts (e.g. markdown popup).
	public void OnQuitGamePressed()
	{
		Application.Quit();
	}

	/// <summary>
	/// In preparation for switching to minigame call this to hide all the UI that doesn't belong.
	/// </summary>
	public void SuspendMainGame()
	{
		foreach (GameObject go in deactivateDuringMiniGame)
		{
			if (go != null)
			{
				// Only each object's own active flag is changed; null entries are skipped, and
				// ResumeMainGame reverses this for the same list.
				NGUITools.SetActiveSelf(go, false);
			}
		}
	}
	
	/// <summary>
	/// In preparation for minigame returning back to the base game, re-show the deactivated UI.
	/// </summary>
	public void ResumeMainGame()
	{
		foreach (GameObject go in deactivateDuringMiniGame)
		{
			if (go != null)
			{
				NGUITools.SetActiveSelf(go, true);
			}
		}
	}
	
	public void InvokeCloseCreditsPrompt(float waitSeconds)
	{
		CancelInvoke("CloseLowCreditsPrompt");
		Invoke("CloseLowCreditsPrompt", waitSeconds);
	}
	
	private void CloseLowCreditsPrompt()
	{
		ShowLowCreditsPrompt(false);
	}
	
	public void ShowLowCreditsPrompt(bool show = true)
	{
		// Players at level 7 or below never see the low-credits prompt, and neither show nor hide
		// has any effect for them.
		if (lowCreditsSlideDownPrompt != null && App.Player.level > 7)
		{
			if (show)
			{
				if (lowCreditsSquelchSpins > 0)
				{
					show = false;
				}
				else
				{
					// Once shown, the prompt stays suppressed until 20 more OnSpinEnded calls have
					// run; a request to hide still goes through, because only show is squelched.
					lowCreditsSquelchSpins = 20;		// squelch for the next 20 (high rollers can go through 250 credits in one minute)
				}
			}
			NGUITools.SetActive(lowCreditsSlideDownPrompt, show);
		}
	}

	public bool ShowNotCreditsMaxBetPrompt()
	{
		if (notCreditsMaxBetPrompt != null)
		{
			// Shown at most once per instance, when credits can't cover the play price of the
			// largest bet; any later call hides it if it is visible.
			if (!notCreditsMaxBetPromptAppeared && App.Player.credits < slotsEngine.machine.PlayPriceForBetLevel(Economy.getBet(Economy.getBetCount()-1)))
			{
				notCreditsMaxBetPromptAppeared = true;
				NGUITools.SetActive(notCreditsMaxBetPrompt, true);
				return true;
			}
			else if (notCreditsMaxBetPrompt.activeSelf)
			{
				NGUITools.SetActive(notCreditsMaxBetPrompt, false);
			}
		}
		
		return false;
	}
	
	public void OnPowerupPurchaseSucceeded(Notification n)
	{
		// The notification data must carry an int under "multiplier"; a missing key or another
		// type throws here.
		int multi = (int)n.data["multiplier"];
		
		if (powerupPurchaseSucceededWindow != null)
		{
			NGUITools.SetActive(powerupPurchaseSucceededWindow.gameObject, true);
			powerupPurchaseSucceededWindow.SetPowerup(multi);
		}
		else
		{
			GameControlUI.Instance.OnPowerUpMultiplierPressed(multi);
		}
	}
	
    private void OnPowerUpCharge()
    {
        // play powerup charge count up
		MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.PlaySound(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.rewards.powerupChargeEarned, "UI");
		UpdatePowerUp();
    }
	
	public void ShowErrorWindow()
	{
		if (errorWindow != null)
		{
			NGUITools.SetActive(errorWindow, true);
		}
	}
	
	public void OnPlayerCreditsCountingUp()
	{	
	}

	private void UpdatePlayerStats()
	{
		PlayerScore.Instance.UpdatePlayerLevelText();
	}
	
	
	// Double Up Button
	// Once an object is hidden with NGUI's utility funcs, it cannot be collected by NGUI.. use direct SetActive instead
	public void ToggleDoubleUpButton(bool show)
	{
		if (doubleUpButton)
		{
			NGUITools.SetActiveSelf(doubleUpButton, show);
		}
	}
	
	private void OnServerSync(Notification notification)
	{
	    
	}

	/// <summary>
	/// Editor-only scene checks: exactly one MainCamera-tagged object and a LevelManager present;
	/// problems are logged, nothing is changed.
	/// </summary>
	private void CheckGameUISetup()
	{
		// Camera should have a tag assigned
		GameObject [] playerCreditsCamera = GameObject.FindGameObjectsWithTag("PlayerCreditsStatView");
		
		// IMPORTANT: Camera needs to be tagged m this is not in GameControlUI just it's good practice to have 
		// a slots game have one of these and only one so NGUI handles events correctly
		
		// Main Camera should have a tag assigned
		GameObject [] mainCameras = GameObject.FindGameObjectsWithTag("MainCamera");
		if (mainCameras.Length == 0)
		{
			D.LogClientError("No camera tagged 'MainCamera' in scene? There should be at least one.", null);
		}
		else if (mainCameras.Length > 1)
		{
			D.LogClientError(mainCameras.Length + " GameObjects tagged 'MainCamera'. There should only be one in the scene.", null);
			
			for (int i = 0; i < mainCameras.Length; i++)
			{
				D.LogClientError("'MainCamera' #" + (i + 1) + ": " + NGUITools.GetHierarchy(mainCameras[i].gameObject), null);
			}
		}
		
		// Level Manager should be in the GameUI prefab, used to set textures all over the place
		if (LevelManager.Instance == null)
		{
			D.LogClientError("No level manager", null);
		}
	}

	/// <summary>
	/// Toggles the gift indicator... is referenced not from gameControlUI but the secret gift awads, but so, it makes sense here.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public void ToggleGiftIndicator(bool b)
	{
		if (SecretGiftIndicator.Instance)
		{
			NGUITools.SetActive(SecretGiftIndicator.Instance.gameObject, b);
		}
	}
	
}
