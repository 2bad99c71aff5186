/*
 * Drives the on-screen reels of a slot machine in step with SlotsEngine, which it hears from
 * through NotificationCenter. Awake registers the SpinStarted, Postspin and SpinEnded handlers and
 * clones the display config. Start then scales that config, builds one Reel per machine reel and
 * wires up the machine-specific subtypes. A spin moves spinState from Windup to Spin to EndOfSpin.
 * The reels report back through OnReelsFinishedWindUp, OnReelsStopping and
 * ReelChangedSpinningState, and when the spinning count reaches zero control returns to the engine
 * through ReelsStopped. PostspinAnims then runs the feature steps that wait on the player and ends
 * by calling PostspinFinished; OnSlotsEngine_SpinEnded shows the wins and sets the state back to
 * Idle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton component reached elsewhere through Instance. It owns the reel objects, the spin state
/// machine, the spin loop audio on this object's AudioSource and the win presentation that follows
/// each spin.
/// </summary>
public class ReelsManager : MonoSingleton<ReelsManager>
{
	private SlotsEngine slotsEngine;

	/// <summary>
	/// Seconds that WinPost is held back on a manual normal spin. OnSlotsEngine_SpinEnded also adds
	/// it to its 0.3 s wait, so with the default the state stays put for 0.3 + 1.3 = 1.6 s and goes
	/// Idle only after the delayed post.
	/// </summary>
	private float winDelay = 1.3f;

	private TumblerSlotMachine tumblerMachine;

	[HideInInspector]
	public GoldenDragonSlotMachine goldenDragonMachine;

	[HideInInspector]
	public FortunateWheelSlotMachine fortunateWheelmachine;

	[HideInInspector]
	public WomanDeluxeSlotMachine womanDeluxeMachine;

	[NonSerialized]
	[HideInInspector]
	public Camera reelsCamera;

	public bool debugLog;

	/// <summary>
	/// Moves Idle, Windup, Spin, EndOfSpin and back to Idle, with Nudging used in place of Windup
	/// and Spin when the machine nudges. Every change goes through ChangeSpinState so that
	/// listeners are notified.
	/// </summary>
	private SpinState spinState;

	[HideInInspector]
	public Reel[] reels;

	[SerializeField]
	private Reel reelDisplayPrefab;

	[SerializeField]
	private UIPanel symbolsPanel;

	private UIGrid reelsGrid;

	public ReelFX.ReelFXRoot reelFX;

	/// <summary>
	/// Set when the button is pressed during Windup. Update turns it into a real stop as soon as
	/// the state reaches Spin, and AllReelsHaveStopped clears it.
	/// </summary>
	private bool stopQueued;

	[HideInInspector]
	public ReelDisplayConfig reelDisplayConfig;

	[SerializeField]
	private ReelAnimationConfiguration animConfig;

	/// <summary>
	/// Number of reels currently animating, kept by ReelChangedSpinningState and reset to zero at
	/// each spin start. Falling back to zero is what ends the spin.
	/// </summary>
	private int reelsSpinning;

	/// <summary>
	/// Reels started with Spin in this spin that have not yet finished winding up. When it drops to
	/// zero the state becomes Spin.
	/// </summary>
	private int reelsWindingUp;

	[Tooltip("The symbol sprite prefab that is used to display the reel item motion blur, uses sprite names that match the reel data + BLUR")]
	public UISprite motionBlurSymbolPrefab;

	[Tooltip("A ReelSymbol prefab that is used to display the reel items, uses sprite names that match the reel data")]
	public ReelSymbol reelSymbolPrefab;

	[Tooltip("(Optional) The actual reel background, usually a big gradient background sprite that is behind all the reels.")]
	public UIPanel reelsBGPanel;

	[Tooltip("The panel that all the highlight effects are under")]
	public UIPanel highlightersPanel;

	public AudioClip[] spinLoopsSounds;

	[HideInInspector]
	public string DebugInfo = string.Empty;

	/// <summary>
	/// Makes StopButtonPressed act once per spin. It is cleared again in OnSlotsEngine_SpinStarted.
	/// </summary>
	[HideInInspector]
	public bool spinCancelled;

	/// <summary>
	/// Index into the spin direction pattern arrays. SetSpinDirections advances it once per spin
	/// and wraps it to 0.
	/// </summary>
	private int currentPattern;

	[HideInInspector]
	public SpinStyle spinStyle = SpinStyle.Staggered;

	[SerializeField]
	private ExpandingWildHandler expandingWildHandlerPrefab;

	private ExpandingWildHandler expandingWildHandler;

	private BigWinEffect bigWinEffect;

	private BigWinMaxBetUI bigWinEffectMaxBetUI;

	private FiveOfAKind fiveOfAKind;

	[Tooltip("When to allow stopping after a spin has started")]
	[SerializeField]
	private float allowStopAfterTime = 0.2f;

	public float spinLoopVolume = 1;

	public float spinLoopsfadeOutTime = 0.25f;

	[HideInInspector]
	public GUISkin debugUI;

	[HideInInspector]
	public bool debugReelDisplay;

	/// <summary>
	/// Starts at -1 so that the first increment in OnSlotsEngine_SpinStarted selects clip 0.
	/// </summary>
	private int currentSpinLoopSoundIndex = -1;

	[Tooltip("Alternate Spin Direction will make the reels animate in a different direction each time as defined by the spinDirectionsNormal and spinDirectionsFreeSpins below.")]
	public bool alternateSpinDirection = true;

	/// <summary>
	/// SetSpinDirections reads pattern[i] for every reel index, so each pattern here and in
	/// spinDirectionsFreespin needs at least numberOfReels entries.
	/// </summary>
	public SpinDirectionPattern[] spinDirectionsNormal = new SpinDirectionPattern[2];

	public SpinDirectionPattern[] spinDirectionsFreespin = new SpinDirectionPattern[4];

	[System.Serializable]
	public class SpinDirectionPattern
	{
		public bool freeSpinOnly = false;
		public int[] pattern = new int[5] { 1, 1, 1, 1, 1 };
	}

	/// <summary>
	/// Nudging is entered instead of Windup/Spin when the machine nudges. OnSlotsEngine_SpinEnded
	/// returns both EndOfSpin and Nudging to Idle.
	/// </summary>
	public enum SpinState
	{
		Idle = 0,
		Windup = 1,
		Spin = 2,
		EndOfSpin = 3,
		Nudging = 4,
	}

	/// <summary>
	/// Tumbler makes normal, bonus and respin spins call Tumble instead of Spin. Staggered and
	/// Classic are swapped when free spins are triggered.
	/// </summary>
	public enum SpinStyle
	{
		Classic = 0,
		Staggered = 1,
		Tumbler = 2,
	}

	public bool isTumbler
	{
		get { return spinStyle == SpinStyle.Tumbler; }
	}

	public ReelAnimationConfiguration AnimConfig
	{
		get { return animConfig; }
	}

	public int ReelsSpinning
	{
		get { return reelsSpinning; }
	}

	public int ReelsWindingUp
	{
		get { return reelsWindingUp; }
	}

	/// <summary>
	/// Runs before Start, so the config clone exists by the time Start rescales it. Each registered
	/// notification name matches a handler method on this class.
	/// </summary>
	private void Awake()
	{
		slotsEngine = SlotsEngine.Instance;

		reelsCamera = GetComponentInParent<Camera>();
		if (!reelsCamera)
		{
			D.LogClientError("Did not find reels camera", null);
		}

		NotificationCenter.DefaultCenter.AddObserver(this, "OnSlotsEngine_SpinStarted");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSlotsEngine_Postspin");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSlotsEngine_SpinEnded");
		LoadReelDisplayConfig();
	}

	/// <summary>
	/// The order matters here. The display config is scaled first, then the reels are built from
	/// it, and only then are lines and win boxes initialised, once the reels array is filled.
	/// </summary>
	private void Start()
	{
		if (debugLog)
		{
		}
		spinStyle = LevelManager.CurrentLevel.spinStyle;

		if (isTumbler)
		{
			tumblerMachine = slotsEngine.machine as TumblerSlotMachine;
		}

		CalculateSymbolAspectRatios();
		CreateReels();

		LinesManager.Instance.Init();
		WinBoxes.Instance.CreateWinBoxes();

		if (SlotsEngine.Instance.machine.type == SlotMachine.MachineType.GoldenDragon)
		{
			goldenDragonMachine = slotsEngine.machine as GoldenDragonSlotMachine;
		}

		if (SlotsEngine.Instance.machine.type == SlotMachine.MachineType.FortunateWheel)
		{
			fortunateWheelmachine = slotsEngine.machine as FortunateWheelSlotMachine;
		}
		if ((SlotsEngine.Instance.machine.type == SlotMachine.MachineType.Starburst) || (SlotsEngine.Instance.machine.type == SlotMachine.MachineType.WomanDeluxe))
		{
			reelFX.LoadOnDemand("ExpandingSymbolEffect (ReelFX)");
			GameObject ew = NGUITools.AddChild(gameObject, expandingWildHandlerPrefab.gameObject);
			expandingWildHandler = ew.GetComponent<ExpandingWildHandler>();
		}

		if (SlotsEngine.Instance.machine.type == SlotMachine.MachineType.WomanDeluxe)
		{
			womanDeluxeMachine = slotsEngine.machine as WomanDeluxeSlotMachine;
		}

		LoadCustomReelSounds(LevelManager.CurrentLevel.soundSet);
		Fade(true, 0.5f);

		NotificationCenter.DefaultCenter.PostNotification(this, "OnReelsInitialized");

		// If the engine's next token is a normal spin, a spin is started automatically 0.8 s after
		// the reels appear, through Invoke by method name.
		if (slotsEngine.machine.NextToken() == SlotMachine.SpinType.NORMAL)
		{
			Invoke("SpinButtonPressed", 0.8f);
		}

		debugUI = (GUISkin)Resources.Load("game/DebugUI", typeof(GUISkin));

		bigWinEffect = ConnectionlessPopupManager.GetWindow<BigWinEffect>();
		if (!bigWinEffect) { D.LogClientError("Did not find Big Win Effect under connectionless popup maanager", null); }
		bigWinEffectMaxBetUI = ConnectionlessPopupManager.GetWindow<BigWinMaxBetUI>();
		if (!bigWinEffectMaxBetUI) { D.LogClientError("Did not find Big Win Effect Max Bet UI under connectionless popup maanager", null); }
		fiveOfAKind = ConnectionlessPopupManager.GetWindow<FiveOfAKind>();
		if (!fiveOfAKind) { D.LogClientError("Did not find Five of a Kind under connectionless popup maanager", null); }
	}

	private void Update()
	{
		// Carries out a stop that was queued during Windup on the first frame the state is Spin.
		if (stopQueued && spinState == SpinState.Spin)
		{
			StopButtonPressed();
		}
	}

	/// <summary>
	/// Keeps the configured ratio for BlazingSevens and for 5-row machines. Otherwise it sets 1 /
	/// ((rows / reels) * 1.6666666); for example, 4 rows and 5 reels give 0.8 * 1.667 = 1.333, so
	/// the ratio becomes 0.75, and 3 rows by 5 reels give exactly 1.
	/// </summary>
	private void CalculateSymbolAspectRatios()
	{
		if ((SlotsEngine.Instance.machine.type != SlotMachine.MachineType.BlazingSevens) && (SlotsEngine.Instance.machine.numberOfRows != 5))
		{
			float originalAspectRatio = 1.6666666f;
			reelDisplayConfig.symbolAspectRatio = 1f / (((float)SlotsEngine.Instance.machine.numberOfRows / (float)SlotsEngine.Instance.machine.numberOfReels) * originalAspectRatio);
		}
	}

	/// <summary>
	/// The grid object is created once and then reused. Each new reel gets its index, Init and the
	/// default direction flag before the grid lays the reels out.
	/// </summary>
	private void CreateReels()
	{
		SetupReelScaleOverrides();

		if (!reelsGrid)
		{
			GameObject reelsGridObject = NGUITools.AddChild(symbolsPanel.gameObject);
			reelsGridObject.name = "Reels (UIGrid)";
			// The grid sorts its children by name, so the "reel" + index names set below decide
			// the on-screen order.
			reelsGrid = reelsGridObject.AddComponent<UIGrid>();
			reelsGrid.cellWidth = GetReelsGridWidth();
			reelsGrid.cellHeight = 1.5f;
			reelsGrid.center = UIGrid.Center.Horizontal;
			reelsGrid.sorted = true;
		}

		while (reelsGrid.transform.childCount > 0)
		{
			NGUITools.Destroy(reelsGrid.transform.GetChild(0));
		}

		reels = new Reel[SlotsEngine.Instance.machine.numberOfReels];
		for (int reelindex = 0; reelindex < SlotsEngine.Instance.machine.numberOfReels; reelindex++)
		{
			GameObject reelObject = NGUITools.AddChild(reelsGrid.gameObject, reelDisplayPrefab.gameObject);
			Reel reel = reelObject.GetComponent<Reel>();
			if (reel == null)
			{
				D.LogClientError("Did not get Reel", gameObject);
			}
			reelObject.name = "reel" + reelindex;
			reels[reelindex] = reel;
			reels[reelindex].reelNumber = reelindex;
			reels[reelindex].Init();
			reels[reelindex].SetSpinDirection(alternateSpinDirection);
		}

		reelsGrid.Reposition();
	}

	/// <summary>
	/// Edits the cloned config in place, with every factor multiplying into it. For example, a base
	/// resolution of 256 with a level resolution of 128 gives a symbolScale of 2, and
	/// motionBlurScale doubles with it.
	/// </summary>
	private void SetupReelScaleOverrides()
	{
		if (LevelManager.CurrentLevel.symbolResolution != reelDisplayConfig.baseSymbolResolution)
		{
			reelDisplayConfig.symbolScale = (float)reelDisplayConfig.baseSymbolResolution / (float)LevelManager.CurrentLevel.symbolResolution;
			reelDisplayConfig.motionBlurScale *= reelDisplayConfig.symbolScale;
		}

		if (debugLog)
		{
		}

		if (SlotsEngine.Instance.machine.type == SlotMachine.MachineType.BlazingSevens || SlotsEngine.Instance.machine.type == SlotMachine.MachineType.FortunateWheel)
		{
			// These games don't resize properly with the regular scaling; this workaround gets them close enough
			if (SlotsApp.getGame() != SlotsApp.GameNames.SlotsHeaven)
			{
				reelDisplayConfig.symbolSpacing *= 1.5f;
				reelDisplayConfig.motionBlurMaxWidth *= 1.5f;
			}
			else
			{
				reelDisplayConfig.symbolScale *= 0.64f;
				reelDisplayConfig.motionBlurScale *= 0.5f;
			}
		}
	}

	/// <summary>
	/// A single button serves for both spin and stop, chosen by state. While Windup lasts the press
	/// is only queued, and in Nudging it does nothing.
	/// </summary>
	public void SpinButtonPressed()
	{
		if (spinState == SpinState.Idle)
		{
			if (debugLog)
			{
			}
			slotsEngine.PlayerPressSpinButton();
		}
		else if (spinState == SpinState.Windup)
		{
			stopQueued = true;
		}
		else if ((spinState == SpinState.Spin) || (spinState == SpinState.EndOfSpin))
		{
			StopButtonPressed();
		}
	}

	/// <summary>
	/// Cuts the loop sound at once instead of fading it, then asks every reel to stop. Later calls
	/// are ignored until the next spin starts.
	/// </summary>
	public void StopButtonPressed()
	{
		if (spinCancelled)
		{
			return;
		}

		spinCancelled = true;

		StopSpinSound();

		for (int reelindex = 0; reelindex < slotsEngine.machine.numberOfReels; reelindex++)
		{
			reels[reelindex].Stop();
		}
	}

	public void ClearUIForRespin()
	{
		if (slotsEngine.machine.type == SlotMachine.MachineType.Starburst)
		{
			expandingWildHandler.HideAll();
		}
	}

	/// <summary>
	/// Instantiate makes a private copy so the scaling edits in Start do not touch the shared
	/// config. If none is found, reelDisplayConfig stays unassigned.
	/// </summary>
	public void LoadReelDisplayConfig()
	{
		ReelDisplayConfig reelDisplayConfigPrefab = ReelDisplayConfig.GetReelDisplayConfig();
		if (reelDisplayConfigPrefab != null)
		{
			reelDisplayConfig = Instantiate(ReelDisplayConfig.GetReelDisplayConfig()) as ReelDisplayConfig;
		}
	}

	/// <summary>
	/// Called by the engine when a spin begins. The state goes to Windup before anything else, the
	/// counters are reset before any reel starts so that callbacks from this spin count from zero,
	/// and locked reels are skipped entirely.
	/// </summary>
	public void OnSlotsEngine_SpinStarted(Notification notification)
	{
		ChangeSpinState(SpinState.Windup);

		spinCancelled = false;
		ClearPreviousWinAnims();
		LockSymbols(false);

		RefreshLockedTopSymbols();
		DoWindUpSpecialAnimations();
		SetSpinDirections();

		if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
		{
			FreeSpinUI.Instance.UpdateFreeSpinsRemaining();
		}

		reelsSpinning = 0;
		reelsWindingUp = 0;

		int nudgePhase = 0;
		float nudgeDelay = 0.4f;

		CheckExpandingWildsAnim();

		for (int reelindex = 0; reelindex < slotsEngine.machine.numberOfReels; reelindex++)
		{
			if (!slotsEngine.machine.reelsLocked[reelindex])
			{
				if (isTumbler)
				{
					if ((slotsEngine.machine.spinType == SlotMachine.SpinType.NORMAL) ||
						(slotsEngine.machine.spinType == SlotMachine.SpinType.BONUS) ||
						(slotsEngine.machine.spinType == SlotMachine.SpinType.RESPIN))
					{
						// Tumbling reels go straight to Spin and are not counted in
						// reelsWindingUp, because they take no windup.
						if (spinState != SpinState.Spin)
						{
							ChangeSpinState(SpinState.Spin);
						}

						reels[reelindex].Tumble();
						continue;
					}
				}

				if (slotsEngine.machine.nudging)
				{
					// Each nudged reel waits one more step than the previous one, so with three
					// nudging reels the delays are 0.4, 0.8 and 1.2 s.
					nudgePhase++;
					reels[reelindex].Nudge(slotsEngine.machine.reelNudgeSteps[reelindex], (nudgePhase * nudgeDelay));
					ChangeSpinState(SpinState.Nudging);
				}
				else
				{
					reels[reelindex].Spin();
					reelsWindingUp++;	
				}
			}
		}

		if (LevelManager.CurrentLevel.soundSet && LevelManager.CurrentLevel.soundSet.spinButtonSound)
		{
			SoundManager.PlaySFX(LevelManager.CurrentLevel.soundSet.spinButtonSound);
		}

		// Play a charging sound if this is going to cost more than 1 bet
		if (slotsEngine.power_up_mult > 1) 
		{
			SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.rewards.powerupChargeSpin, "UI");
		}

		// No loop sound plays for tumblers, and during free spins none plays while a song is
		// already running. The clips rotate from spin to spin, so with 3 clips the index runs 0,
		// 1, 2, 0.
		if (ReelsManager.Instance.spinStyle != ReelsManager.SpinStyle.Tumbler)
		{
			if (slotsEngine.machine.spinType != SlotMachine.SpinType.FREESPIN || SoundManager.GetCurrentSong() == null)
			{
				if (spinLoopsSounds.Length > 0)
				{
					currentSpinLoopSoundIndex++;
					if (currentSpinLoopSoundIndex >= spinLoopsSounds.Length)
					{
					    currentSpinLoopSoundIndex = 0;
					}
					
					audio.clip = spinLoopsSounds[currentSpinLoopSoundIndex];
					audio.volume = spinLoopVolume;
					audio.Play();
				}
			}
		}

		NotificationCenter.DefaultCenter.PostNotification(this, "OnSpinStarted");
	}

	/// <summary>
	/// Runs during windup, before any reel starts moving, so the wild column swapped in here is
	/// already showing when the spin begins.
	/// </summary>
	public void DoWindUpSpecialAnimations()
	{
		if (slotsEngine.machine.type == SlotMachine.MachineType.Casino)
		{
			CasinoSlotMachine casinoMachine = slotsEngine.machine as CasinoSlotMachine;
			if (casinoMachine.winningStreak > 1)
			{
				// With 5 reels and a streak of 2, reel 3 turns fully wild; a streak of 3 turns
				// reel 2. The machine holds the streak at the reel count, so reel 0 is the last.
				int reelToPlay = slotsEngine.machine.numberOfReels - casinoMachine.winningStreak;
				for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
				{
					SwapSymbol(reelToPlay, row, SlotMachine.SYMBOL_WILD, true);
				}
				reelFX.Play<ReelFX.ReelFXTypeStreakParticleBurst>(reelToPlay);
				SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.reels.stackStreak, "UI");
			}
		}
	}

	/// <summary>
	/// Each reel started with Spin is expected to report here once. The &lt;= test also covers
	/// extra reports.
	/// </summary>
	public void OnReelsFinishedWindUp()
	{
		reelsWindingUp--;
		if (reelsWindingUp <= 0)
		{
			ChangeSpinState(SpinState.Spin);
		}
	}

	/// <summary>
	/// Only a spinning reel set moves to EndOfSpin here, so a stop reported during Windup or
	/// Nudging leaves the state unchanged.
	/// </summary>
	public void OnReelsStopping()
	{
		if (spinState == SpinState.Spin)
		{
			ChangeSpinState(SpinState.EndOfSpin);
		}
	}

	/// <summary>
	/// Fades the loop sound instead of cutting it, drops any stop still queued and hands control
	/// back to SlotsEngine.
	/// </summary>
	private void AllReelsHaveStopped()
	{	
		FadeOutReelSound();
		stopQueued = false;
		slotsEngine.ReelsStopped();
	}

	#region PostSpinSections
	/// <summary>
	/// Run as a coroutine so that the steps below can wait on minigames and player choices across
	/// frames.
	/// </summary>
	public void OnSlotsEngine_Postspin(Notification notification)
	{
		StartCoroutine(PostspinAnims());
	}

	/// <summary>
	/// Runs the post-spin feature steps in a fixed order: minigame, free-spin highlight, prize
	/// choice, Chicken bonus, Starburst expansion, BirthdayParty choice, Werewolf hot streak and
	/// WomanDeluxe strips. Some steps block until their UI closes, and the engine is told only when
	/// PostspinComplete is reached at the end.
	/// </summary>
	private IEnumerator PostspinAnims()
	{
		if (slotsEngine.machine.minigameFeatureTriggered)
		{
			List<SymbolCoordinates> minigameCoordinates = new List<SymbolCoordinates>();

			for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
			{
				for (int pos = 0; pos < slotsEngine.machine.numberOfRows; pos++)
				{
					if (slotsEngine.machine.GetSymbol(reel, pos) == SlotMachine.SYMBOL_MINIGAME)
					{
						minigameCoordinates.Add(new SymbolCoordinates(reel, pos));
					}
				}
			}

			ReelWinCycler.Instance.AddWinProperty(minigameCoordinates, Color.white, false, string.Empty);

			GameControlUI.Instance.PlayMiniGame(0, false);

			// One frame passes before Game.playing_miniGame is polled, so the flag is not read in
			// the same frame PlayMiniGame was called.
			yield return null;

			if (debugLog)
			{
			}

			while (Game.playing_miniGame)
			{
				yield return null; // waits until bonus game is over
			}
			if (debugLog)
			{
			}

			yield return new WaitForSeconds(0.5f);
		}

		if (slotsEngine.machine.freespinFeatureTriggered)
		{
			List<SymbolCoordinates> freeSpinCoordinates = new List<SymbolCoordinates>();

			for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
			{
				for (int pos = 0; pos < slotsEngine.machine.numberOfRows; pos++)
				{
					if (slotsEngine.machine.GetSymbol(reel, pos) == SlotMachine.SYMBOL_FREESPIN)
					{
						freeSpinCoordinates.Add(new SymbolCoordinates(reel, pos));
					}
				}
			}

			ReelWinCycler.Instance.AddWinProperty(freeSpinCoordinates, Color.cyan, true, string.Empty);
		}

		if (FreeSpinUI.Instance.hasPrizeSelection && slotsEngine.machine.freespinFeatureTriggered)
		{
			FreeSpinUI.Instance.ShowChoosePrize();
			while (FreeSpinUI.Instance.isChoosingPrize) // waits until prize selection is over
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.2f);
		} // regular free spin prize selection is done. Chicken prize selection step below

		if (slotsEngine.machine.type == SlotMachine.MachineType.Chicken)
		{
			ChickenSlotMachine chickenMachine = slotsEngine.machine as ChickenSlotMachine;
			if (chickenMachine.bonusPrizeTriggered)
			{
				FreeSpinUI.Instance.ShowChoosePrize();

				while (FreeSpinUI.Instance.isChoosingPrize)
				{
					yield return null;
				}

				if (slotsEngine.machine.spinType == SlotMachine.SpinType.NORMAL || slotsEngine.machine.spinType == SlotMachine.SpinType.BONUS)
				{
					GameControlUI.Instance.ShowSpinControls();
				}
			}
		} // chicken prize selection is done

		if (slotsEngine.machine.type == SlotMachine.MachineType.Starburst)
		{
			StarburstSlotMachine starburstSlotMachine = slotsEngine.machine as StarburstSlotMachine;
			if (starburstSlotMachine != null)
			{
				// Every reel flagged for expanding and locking is expanded from its stored row.
				// The controls are then hidden for the 1.1 s wait, after which the strips of those
				// reels are refreshed.
				bool isExpanding = false;
				for (int reel = 0; reel < starburstSlotMachine.numberOfReels; reel++)
				{
					if (starburstSlotMachine.reelsExpandingAndLocking[reel])
					{
						expandingWildHandler.ExpandSymbol(reel, starburstSlotMachine.rowToExpandFrom[reel]);
						isExpanding = true;
					}
				}

				if (isExpanding)
				{
					GameControlUI.Instance.HideSpinControls();
					yield return new WaitForSeconds(1.1f);
					for (int reel = 0; reel < starburstSlotMachine.numberOfReels; reel++)
					{
						if (starburstSlotMachine.reelsExpandingAndLocking[reel])
						{
							reels[reel].UpdateNextSymbolStripSprites(false);
						}
					}
				}
				else if (starburstSlotMachine.spinType == SlotMachine.SpinType.RESPIN)
				{
					GameControlUI.Instance.ShowSpinControls();
				}
			}
		}

		if (slotsEngine.machine.freespinFeatureTriggered && slotsEngine.machine.type == SlotMachine.MachineType.BirthdayParty)
		{
			BirthdaySlotMachine birthdayPartyMachine = SlotsEngine.Instance.machine as BirthdaySlotMachine;
			FreeSpinUI.Instance.ShowBirthdayPartyChoice();
			while (FreeSpinUI.Instance.birthdayPartyChoice.gameObject.activeSelf)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.2f);
		}

		if (slotsEngine.machine.type == SlotMachine.MachineType.Werewolf)
		{
			WerewolfSlotMachine werewolfMachine = slotsEngine.machine as WerewolfSlotMachine;
			// While the bet is locked outside a hot streak the max bet button is hidden. Once the
			// streak and the lock are over, the controls come back (not on bonus spins), and the
			// max bet button returns only if the next spin is normal.
			if (!werewolfMachine.hotStreak && slotsEngine.betSelectionLocked)
			{
				NGUITools.SetActive(GameControlUI.Instance.maxBetButton.gameObject, false);
			}
			if (werewolfMachine.hotStreak && slotsEngine.betSelectionLocked)
			{
				GameControlUI.Instance.HideSpinControls();
				reelFX.Play<ReelFX.ReelFXTypeFlamingReelBorder>(0);
			}
			else if (!werewolfMachine.hotStreak && !slotsEngine.betSelectionLocked && (slotsEngine.machine.spinType != SlotMachine.SpinType.BONUS))
			{
				GameControlUI.Instance.ShowSpinControls();
				if (slotsEngine.machine.NextToken() == SlotMachine.SpinType.NORMAL)
				{
					NGUITools.SetActive(GameControlUI.Instance.maxBetButton.gameObject, true);
				}
				reelFX.Stop<ReelFX.ReelFXTypeFlamingReelBorder>();
			}
		}

		if (slotsEngine.machine.type == SlotMachine.MachineType.WomanDeluxe && slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
		{
			// Visits odd reel indices only; with 5 reels these are reels 1 and 3.
			for (int reel = 1; reel < womanDeluxeMachine.numberOfReels; reel += 2)
			{
				reels[reel].UpdateNextSymbolStripSprites(false);
			}
		}

		PostspinComplete();
	}
	#endregion

	public void PostspinComplete()
	{
		slotsEngine.PostspinFinished();
	}

	/// <summary>
	/// On a win, the win notification is posted after winDelay only for a manual normal spin
	/// followed by another normal spin; otherwise it is posted at once. After the wait the state
	/// returns to Idle, and wins leading into a respin or free spin get a further 2 s overlay pause
	/// before the win messages.
	/// </summary>
	public IEnumerator OnSlotsEngine_SpinEnded(Notification notification)
	{
		bool delayWinPost = false;
		if (slotsEngine.machine.finalCreditPayout > 0)
		{
			if (!ButtonAutoSpin.Instance.autoSpinActive && slotsEngine.machine.spinType == SlotMachine.SpinType.NORMAL && slotsEngine.machine.NextToken() == SlotMachine.SpinType.NORMAL)
			{
				delayWinPost = true;
				StartCoroutine(yieldWinPost());
			}
			else
				WinPost();

			PlayWinEffects();
		}

		LastWinLabel.Instance.UpdateLastWin(slotsEngine.machine.finalCreditPayout);

		if (debugLog)
		{
		}

		HighlightWinningLines();
		LockSymbols(true);
		WinBoxes.Instance.ClearLocks();
		WinBoxes.Instance.SynchronizeEffects();

		if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
		{
			// Free spins end when the next token is neither another free spin nor a respin. The
			// level's own style is then restored, which undoes the swap made when free spins were
			// triggered.
			if ((slotsEngine.machine.NextToken() != SlotMachine.SpinType.FREESPIN) && (slotsEngine.machine.NextToken() != SlotMachine.SpinType.RESPIN))
			{
				FreeSpinUI.Instance.EndFreeSpin();
				spinStyle = LevelManager.CurrentLevel.spinStyle;
			}
		}

		if (slotsEngine.machine.freespinFeatureTriggered)
		{
			FreeSpinUI.Instance.ShowFreeSpinWindow();
			// Swaps the style for the free spin round, so a Staggered level plays its free spins
			// Classic; Classic and Tumbler levels both play them Staggered.
			if (spinStyle == SpinStyle.Staggered)
			{
				spinStyle = SpinStyle.Classic;
			}
			else
			{
				spinStyle = SpinStyle.Staggered;
			}
		}

		if (slotsEngine.machine.type == SlotMachine.MachineType.Starburst)
		{
			if ((slotsEngine.machine.spinType == SlotMachine.SpinType.RESPIN) || (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN))
			{
				// Together with the outer test, this hides the energy backgrounds only on a respin
				// whose next token is not another respin; a free spin never reaches the call.
				if ((slotsEngine.machine.NextToken() != SlotMachine.SpinType.RESPIN) && (slotsEngine.machine.spinType != SlotMachine.SpinType.FREESPIN))
				{
					expandingWildHandler.HideAllEnergyBG();
				}
			}
		}

		yield return new WaitForSeconds((delayWinPost && slotsEngine.machine.finalCreditPayout > 0) ? (0.3f + winDelay) : 0.3f);

		if (spinState == SpinState.EndOfSpin || spinState == SpinState.Nudging)
		{
			ChangeSpinState(SpinState.Idle);
		}

		NotificationCenter.DefaultCenter.PostNotification(this, "OnSpinEnded");

		SlotsSounds.Instance.ResetSoundSequences();
		if (slotsEngine.machine.finalCreditPayout > 0)
		{
			// big win respins, respins and free spins get pause to admire how much they've won
			if (slotsEngine.machine.NextToken() == SlotMachine.SpinType.RESPIN || slotsEngine.machine.NextToken() == SlotMachine.SpinType.FREESPIN)
			{
				slotsEngine.AddOverlay();
				yield return new WaitForSeconds(2.0f);
				slotsEngine.RemoveOverlay();
			}
		}

		ShowWinMessages();
	}

	private IEnumerator yieldWinPost()
	{
		yield return new WaitForSeconds(winDelay);
		WinPost();
	}

	private void WinPost() 
	{ 
		NotificationCenter.DefaultCenter.PostNotification(this, "OnPlayerWin");
		if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
		{
			FreeSpinUI.Instance.UpdateFreeSpinsText();
		}
	}

	/// <summary>
	/// Reels report a true when they start animating and a false when they stop. The count is
	/// clamped at 0, so with 5 reels the fifth false brings it to 0 and ends the spin, and a false
	/// arriving at 0 ends it again.
	/// </summary>
	public void ReelChangedSpinningState(bool isAnimating)
	{
		if (isAnimating)
		{
			reelsSpinning += 1;
		}
		else
		{
			reelsSpinning = Math.Max(reelsSpinning - 1, 0);
		}

		if (reelsSpinning <= 0)
		{
			AllReelsHaveStopped();
		}
	}

	/// <summary>
	/// The notification is posted even when the new state equals the old one.
	/// </summary>
	private void ChangeSpinState(SpinState toSpinState)
	{
		spinState = toSpinState;

		if (debugLog)
		{
		}

		NotificationCenter.DefaultCenter.PostNotification(this, "OnSpinStateChanged");
	}

	public void ClearPreviousWinAnims()
	{
		ReelWinCycler.Instance.HideWinnings();
	}

	/// <summary>
	/// Reel indices past either edge clamp to the outer reel and shift by extendLineDistance. For
	/// example, reel -1 gives reel 0's position minus (2, 0, 0), and reel numberOfReels gives the
	/// last reel's position plus (2, 0, 0).
	/// </summary>
	public Vector3 GetSymbolPosition(int reel, int row, float extendLineDistance = 2f)
	{
		// the paylines for active slot symbols on the outermost reels need to extend in half a symbol
		Vector3 lineOffset = new Vector3(extendLineDistance, 0, 0);
		Vector3 reelOffset = Vector3.zero;

		if (reel < 0)
		{
			reel = 0;
			reelOffset = lineOffset * -1;
		}
		else if (reel >= slotsEngine.machine.numberOfReels)
		{
			reel = slotsEngine.machine.numberOfReels - 1;
			reelOffset = lineOffset;
		}

		return reels[reel].GetSymbolPosition(row) + reelOffset;
	}

	public ReelSymbol GetSymbolObject(int reel, int row)
	{
		return reels[reel].GetSymbolObject(row);
	}

	public Vector3 GetReelAnchorPoint(int reel, UIAnchor.Side side)
	{
		return reels[reel].GetAnchorPoint(side);
	}

	public int GetReelsSpinning()
	{
		return reelsSpinning;
	}

	public SpinState GetSpinState()
	{
		return spinState;
	}

	// symbol is a name of a sprite. ie: "SYMBOL05"
	public void SwapSymbol(int reel, int row, string symbol, bool animated = false)
	{
		reels[reel].GetSymbolStrip().SwapSymbol(row, symbol, animated);
	}

	/// <summary>
	/// True fades the background panel and the symbols panel in and shows the highlighters, lines
	/// and darkening; false fades them out and hides those objects.
	/// </summary>
	public void Fade(bool state, float duration)
	{
		if (reelsBGPanel)
		{
			TweenAlpha.Begin(reelsBGPanel.gameObject, duration, state == true ? 1f : 0f);
		}

		NGUITools.SetActiveSelf(highlightersPanel.gameObject, state);
		LinesManager.Instance.linesRoot.gameObject.SetActive(state);
		NGUITools.SetActiveSelf(WinBoxes.Instance.darkenBG.gameObject, state);

		foreach (Reel reel in reels)
		{
			foreach (Reel2DSymbolsStrip symbolStrip in reel.reel2DSymbolStrips)
			{
				TweenAlpha.Begin(ReelsManager.Instance.symbolsPanel.gameObject, duration, state == true ? 1 : 0f);
			}
		}
	}

	/// <summary>
	/// Scans from row 0 downward and returns the first match. A symbol that is absent also returns
	/// 0, so callers cannot tell that case from a match in row 0.
	/// </summary>
	public int GetPositionOfSymbolInReel(int reel, string symbolName)
	{
		for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
		{
			if (slotsEngine.machine.GetSymbol(reel, row) == symbolName)
			{
				return row;
			}
		}
		return 0;
	}

	/// <summary>
	/// BlazingSevens uses a fixed 0.81 column width except in SlotsHeaven; every other case takes
	/// the config's width.
	/// </summary>
	public float GetReelsGridWidth()
	{
		if ((SlotsEngine.Instance.machine.type == SlotMachine.MachineType.BlazingSevens) && (SlotsApp.getGame() != SlotsApp.GameNames.SlotsHeaven))
		{
			return 0.81f;
		}
		return reelDisplayConfig.gridColumnWidth;
	}

	private void ResetCurrentSpinPattern()
	{
		currentPattern = -1;
	}

	/// <summary>
	/// Normal spins and free spins share one index. It starts at 0 and is incremented before use,
	/// so with two normal patterns the first spins use 1, 0, 1.
	/// </summary>
	private void SetSpinDirections()
	{
		currentPattern++;
		if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
		{
			if (currentPattern >= spinDirectionsFreespin.Length)
			{
				currentPattern = 0;
			}
			for (int i = 0; i < slotsEngine.machine.numberOfReels; i++)
			{
				reels[i].SetSpinDirection(spinDirectionsFreespin[currentPattern].pattern[i]);
			}
		}
		else
		{
			if (currentPattern >= spinDirectionsNormal.Length)
			{
				currentPattern = 0;
			}
			for (int i = 0; i < slotsEngine.machine.numberOfReels; i++)
			{
				reels[i].SetSpinDirection(spinDirectionsNormal[currentPattern].pattern[i]);
			}
		}
	}

	private bool IsOdd(int value)
	{
		return !(value % 2 == 0);
	}

	/// <summary>
	/// Line-pay machines show the win cycler plus boxes for scatters, jackpots and the
	/// machine-specific prizes. Ways-pay machines with a payout blink each winning set in turn, 2 s
	/// apart, instead.
	/// </summary>
	private void HighlightWinningLines()
	{
		if (!slotsEngine.machine.waysPay)
		{
			ReelWinCycler.Instance.ShowWinnings();
			for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
			{
				for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
				{
					if (slotsEngine.machine.scatterWinningSymbols[reel, row])
					{
						WinBoxes.Instance.AddWinBox(reel, row, 0, Color.white, true);
					}
				}
			}
			if (slotsEngine.machine.jackpotHit)
			{
				List<SymbolCoordinates> jackpotCoordinates = new List<SymbolCoordinates>();
				for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
				{
					for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
					{
						if (slotsEngine.machine.GetSymbol(reel, row) == SlotMachine.SYMBOL_JACKPOT)
						{
							jackpotCoordinates.Add(new SymbolCoordinates(reel, row));
						}
					}
				}
				ReelWinCycler.Instance.AddWinProperty(jackpotCoordinates, Color.black, false, string.Empty);
			}
			if ((goldenDragonMachine != null) && (slotsEngine.machine.minigameCreditValue > 0))
			{
				// The Golden Dragon minigame prize is shown split evenly between its first-reel
				// and last-reel positions; for example, a value of 1000 shows 500 at each.
				decimal prizeSplit = slotsEngine.machine.minigameCreditValue / 2;
				string minigameCreditValueString = MetricSystem.ConvertCurrencyToMetric(prizeSplit, 2, 0, 2, 3);
				List<SymbolCoordinates> minigameCoordinates = new List<SymbolCoordinates>();
				minigameCoordinates.Add(new SymbolCoordinates(0, goldenDragonMachine.featurePrizeRowFirstReel));
				minigameCoordinates.Add(new SymbolCoordinates(slotsEngine.machine.numberOfReels - 1, goldenDragonMachine.featurePrizeRowLastReel));
				ReelWinCycler.Instance.AddWinProperty(minigameCoordinates, Color.red, true, minigameCreditValueString);
			}
			if ((fortunateWheelmachine != null) && (slotsEngine.machine.minigameHitCreditValue > 0))
			{
				string minigameCreditValueString = MetricSystem.ConvertCurrencyToMetric(slotsEngine.machine.minigameHitCreditValue, 2, 0, 2, 10);
				List<SymbolCoordinates> minigameCoordinates = new List<SymbolCoordinates>();
				minigameCoordinates.Add(new SymbolCoordinates(slotsEngine.machine.numberOfReels - 1, fortunateWheelmachine.wheelRow));
				ReelWinCycler.Instance.AddWinProperty(minigameCoordinates, Color.magenta, false, minigameCreditValueString);
			}
			if ((slotsEngine.machine.type == SlotMachine.MachineType.ThunderBuffalo) && (slotsEngine.machine.creditWinningsMult > 1))
			{
				// With a ThunderBuffalo multiplier, each wild keeps its top symbol active. A clear
				// box is added first for any wild not already in a winning line.
				for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
				{
					for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
					{
						if (slotsEngine.machine.IsWild(slotsEngine.machine.GetSymbol(reel, row)))
						{
							if (!slotsEngine.machine.slotWinningSymbols[reel, row])
							{
								WinBoxes.Instance.AddWinBox(reel, row, 0, Color.clear, true);
							}
							WinBoxes.Instance.SetTopSymbolAlwaysActive(reel, row, true);
						}
					}
				}
			}
		}
		else if (slotsEngine.machine.finalCreditPayout > 0)
		{
			StartCoroutine(BlinkSymbolSet(0, 2.0f));
		}

		if (SlotsEngine.Instance.debugShowAllSymbols)
		{
			List<SymbolCoordinates> winCoordinates = new List<SymbolCoordinates>();
			for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
			{
				for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
				{
					winCoordinates.Add(new SymbolCoordinates(reel, row));
				}
			}
			ReelWinCycler.Instance.AddWinProperty(winCoordinates, Color.cyan, false, string.Empty);
		}
	}

	/// <summary>
	/// Blinks one ways-win set, waits, then moves to the next, wrapping back to set 0, for example
	/// 0, 1, 2, 0 with three sets. A set with no winning cells moves on without waiting. The cycle
	/// runs until StopAllBlinks ends it.
	/// </summary>
	private IEnumerator BlinkSymbolSet(int set, float delay)
	{
		int index = set;
		bool skipDelay = true;
		if (set >= slotsEngine.machine.waysWinningSymbols.Count)
		{
			index = 0;
		}

		for (int reel = 0; reel < slotsEngine.machine.waysWinningSymbols[index].GetLength(0); reel++) // reel
		{
			for (int row = 0; row < slotsEngine.machine.waysWinningSymbols[index].GetLength(1); row++) // row
			{
				if (slotsEngine.machine.waysWinningSymbols[index][reel, row])
				{
					skipDelay = false;
					GetSymbolObject(reel, row).BlinkSymbol();
				}
			}
		}

		yield return new WaitForSeconds(skipDelay ? 0 : delay);
		yield return StartCoroutine(BlinkSymbolSet(index + 1, delay));
	}

	/// <summary>
	/// StopAllCoroutines ends every coroutine on this component, not only the blinks, including
	/// post-spin steps, the sound fade and a delayed win post.
	/// </summary>
	public void StopAllBlinks()
	{
		StopAllCoroutines(); // symbol blink throughput
		for (int set = 0; set < slotsEngine.machine.waysWinningSymbols.Count; set++)
		{
			for (int reel = 0; reel < slotsEngine.machine.waysWinningSymbols[set].GetLength(0); reel++)
			{
				for (int row = 0; row < slotsEngine.machine.waysWinningSymbols[set].GetLength(1); row++)
				{
					GetSymbolObject(reel, row).StopBlinkingSymbols();
				}
			}
		}
	}

	private void CheckBigWinDailyGoal()
	{
		DailyGoalsManager.sendEvent(GoalType.Get, 3); // big win daily goal
	}

	#region win effects

	/// <summary>
	/// Picks a sound tier against the bet. With a bet of 100, a win of 250 plays the mid sound, 150
	/// the small sound and 50 the tiny sound; big wins instead show the big win window.
	/// </summary>
	private void PlayWinEffects()
	{
		decimal winAmount = slotsEngine.machine.finalCreditPayout;
		decimal betAmount = slotsEngine.machine.currentPlayPrice;

		if (slotsEngine.machine.bigWin)
		{
			CheckBigWinDailyGoal();
			// if not playing a chunk of coins amount
			if (!SlotsSounds.Instance.wins.bigWinCountUp)
			{
				SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.wins.bigWinSound, "UI");
			}
			OtherWindowsManager.Instance.ShowWindow(bigWinEffect.gameObject);
			
			// Range(0, 100) returns 0 to 99, so when the bet is below the top bet level and the
			// player is above level 7, the max bet window shows on 61 of every 100 big wins.
			if (slotsEngine.betLevelSelection < Economy.getBet(Economy.getBetCount()-1) 
				&& App.Player.level > 7 && UnityEngine.Random.Range(0, 100)<= 60)
				OtherWindowsManager.Instance.ShowWindow(bigWinEffectMaxBetUI.gameObject, 129);
			AchievementsManager.UnlockAchievement(AchievementsManager.SLOTS_BIG_WIN);
		}
		else if (winAmount >= (2 * betAmount))
		{
			SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.wins.midWinSound, "UI");
		}
		else if (slotsEngine.machine.finalCreditPayout >= betAmount)
		{
			SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.wins.smallWinSound, "UI");
		}
		else // less than the bet amount won
		{
			SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.wins.tinyWinSound, "UI");
		}

		// The five-of-a-kind window shows for any non-big win with at least one full winning line,
		// except on FortunateWheel and BlazingSevens.
		if (!slotsEngine.machine.bigWin && slotsEngine.machine.fullWinningLines.Count > 0 && slotsEngine.machine.type != SlotMachine.MachineType.FortunateWheel && slotsEngine.machine.type != SlotMachine.MachineType.BlazingSevens)
		{
			OtherWindowsManager.Instance.ShowWindow(fiveOfAKind.gameObject);
		}

		if (!slotsEngine.machine.bigWin)
		{
			PlayCoinStackAnimation();
		}
		// for coin stack animations in big wins
		else if (bigWinEffect.showCoinStack)
		{
			PlayCoinStackAnimation();
		}
	}

	/// <summary>
	/// The coin stack shows payout * clamp(winFactor / 6, 0.25, 1), where winFactor is payout over
	/// play price. With a price of 100, a win of 300 gives 150, 1200 gives 1200 and 60 gives 15. A
	/// zero play price throws when it is divided by.
	/// </summary>
	private void PlayCoinStackAnimation()
	{
		if (slotsEngine.machine.type == SlotMachine.MachineType.ThunderBuffalo && slotsEngine.machine.minigameHitCreditValue > 0)
		{
			return; // don't show the stack on the thunderbuffalo orb win
		}

		decimal winFactor = (slotsEngine.machine.finalCreditPayout / slotsEngine.machine.currentPlayPrice);
		decimal percentOfPayout = Math.Min(Math.Max((winFactor / 6), 0.25M), 1) * slotsEngine.machine.finalCreditPayout;

		if (GameControlUI.Instance.coinStacks)
		{
			if (slotsEngine.machine.bigWin)
			{
				GameControlUI.Instance.coinStacks.PlayStackAnimation(percentOfPayout);

			}
			else if (GameControlUI.Instance.showCoinStacks != GameControlUI.InGameCoinStacksOption.BigWinsOnly)
			{
				GameControlUI.Instance.coinStacks.PlayStackAnimation(percentOfPayout);
			}
		}
	}

	private void ShowWinMessages()
	{
		if (!GameControlUI.Instance.winMessageStack)
		{
			return;
		}

		StartCoroutine(ShowWinMessagesDelayed());
	}

	/// <summary>
	/// Counts only the lines that paid and adds a lines message when there is more than one. A
	/// multiplier message follows; for example, a payout of 3000 with a multiplier of 3 reads 1,000
	/// X 3 = 3,000, wrapped in NGUI colour tags.
	/// </summary>
	IEnumerator ShowWinMessagesDelayed()
	{
		yield return new WaitForSeconds(0.05f);

		int linesWon = 0;
		for (int lineIndex = 0; lineIndex < slotsEngine.machine.numberOfLines; lineIndex++)
		{
			if (slotsEngine.machine.lineCreditValues[lineIndex] > 0)
			{
				linesWon++;
			}
		}

		if (linesWon > 1)
		{
			GameControlUI.Instance.winMessageStack.AddWinMessage(linesWon + " " + Localization.Localize("lines"));
		}

		if (slotsEngine.machine.creditWinningsMult > 1 && slotsEngine.machine.finalCreditPayout > 0)
		{
			decimal preMultReward = slotsEngine.machine.finalCreditPayout / (decimal)slotsEngine.machine.creditWinningsMult;
			GameControlUI.Instance.winMessageStack.AddWinMessage("[aaaaaa]" + preMultReward.ToString("n0") + "[-][f26522] X " + slotsEngine.machine.creditWinningsMult.ToString() + "[-][aaaaaa] = [-]" + slotsEngine.machine.finalCreditPayout.ToString("n0"));
		}
	}

	#endregion win effects

	/// <summary>
	/// On Starburst, expansions are hidden on normal and bonus spins and on a respin when free
	/// spins were triggered. On WomanDeluxe free spins, odd reels marked expanding are expanded
	/// again, and everything is hidden when no reel expands.
	/// </summary>
	void CheckExpandingWildsAnim()
	{
		if (slotsEngine.machine.type == SlotMachine.MachineType.Starburst)
		{
			if ((slotsEngine.machine.spinType != SlotMachine.SpinType.FREESPIN) && (slotsEngine.machine.spinType != SlotMachine.SpinType.RESPIN))
			{
				expandingWildHandler.HideAll();
			}
			if ((slotsEngine.machine.spinType == SlotMachine.SpinType.RESPIN) && slotsEngine.machine.freespinFeatureTriggered)
			{
				expandingWildHandler.HideAll();
			}
		}
		if (slotsEngine.machine.type == SlotMachine.MachineType.WomanDeluxe)
		{
			if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
			{
				for (int i = 1; i < womanDeluxeMachine.numberOfReels; i += 2)
				{
					if (womanDeluxeMachine.reelsExpanding[i])
					{
						expandingWildHandler.ExpandSymbol(i, womanDeluxeMachine.rowToExpandFrom[i]);
					}
				}
			}

			if (!womanDeluxeMachine.isAnyReelExpanding)
			{
				expandingWildHandler.HideAll();
			}
		}
	}

	/// <summary>
	/// Locks every cell the machine marks as locked and passes !playEffect as LockSymbol's last
	/// argument. Spin start calls it with false and spin end with true.
	/// </summary>
	private void LockSymbols(bool playEffect = true)
	{
		for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
		{
			for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
			{
				if (slotsEngine.machine.symbolsLocked[reel, row])
				{
					WinBoxes.Instance.LockSymbol(reel, row, true, true, !playEffect);
				}
			}
		}
	}

	/// <summary>
	/// At spin start, each locked cell's overlay sprite is set to the machine's current symbol for
	/// that cell.
	/// </summary>
	private void RefreshLockedTopSymbols()
	{
		for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
		{
			for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
			{
				if (slotsEngine.machine.symbolsLocked[reel, row])
				{
					WinBoxHighlighter winBoxHighlighter = WinBoxes.Instance.GetWinBoxHighlighter(reel, row);
					winBoxHighlighter.SwapTopSprite(slotsEngine.machine.GetSymbol(reel, row));
				}
			}
		}
	}

	/// <summary>
	/// Releases the win box lock on every cell the machine no longer marks as locked.
	/// </summary>
	private void UnlockSymbols()
	{
		for (int reel = 0; reel < slotsEngine.machine.numberOfReels; reel++)
		{
			for (int row = 0; row < slotsEngine.machine.numberOfRows; row++)
			{
				if (!slotsEngine.machine.symbolsLocked[reel, row])
				{
					WinBoxes.Instance.LockSymbol(reel, row, false, false, false);
				}
			}
		}
	}

	void StopSpinSound()
	{
		audio.Stop();
	}

	void FadeOutReelSound()
	{
		StartCoroutine(FadingOutReelSound());
	}

	/// <summary>
	/// Lowers the volume linearly over spinLoopsfadeOutTime, then stops the clip. With a starting
	/// volume of 1, a fade time of 0.25 s and 0.05 s frames, it goes 0.8, 0.6 and so on. The volume
	/// is left lowered, and OnSlotsEngine_SpinStarted restores it before the next loop plays.
	/// </summary>
	private IEnumerator FadingOutReelSound()
	{
		float originalVol = audio.volume;
		float timeElapsed = 0.0f;
		while (timeElapsed < spinLoopsfadeOutTime)
		{
			timeElapsed += Time.deltaTime;
			audio.volume = originalVol * (1 - timeElapsed / spinLoopsfadeOutTime);
			yield return null;
		}
		audio.Stop();
	}

	/// <summary>
	/// A null set keeps the clips assigned in the inspector. Otherwise the array is replaced at the
	/// set's length, and missing entries stay null and are logged.
	/// </summary>
	private void LoadCustomReelSounds(MachineSoundSet soundSet)
	{
		if (soundSet == null)
			return;

		spinLoopsSounds = new AudioClip[soundSet.spinningSounds.Length];

		for (int i = 0; i < soundSet.spinningSounds.Length; i++)
		{
			if (soundSet.spinningSounds[i] != null)
			{
				spinLoopsSounds[i] = soundSet.spinningSounds[i];
			}
			else
			{
				D.LogClientError("did not find soundSet[" + i + "]", null);
			}
		}
	}

	/// <summary>
	/// Shows a debug overlay with the win amount once all reels have stopped, a coloured state bar
	/// that grows from Idle to EndOfSpin, the spinning count and the spin type. Nudging has no
	/// case, so it draws an empty bar in the previous colour.
	/// </summary>
	private void OnGUI()
	{
		if (debugReelDisplay)
		{
			GUI.skin = debugUI;
			float width = 130;

			if (slotsEngine.machine.finalCreditPayout > 0 && reelsSpinning == 0)
			{
				GUI.color = new Color(1f, 1f, 0.4f);
				GUI.Box(new Rect(Screen.width / 2 - width / 2, Screen.height - 70, width, 30), "WON: " + slotsEngine.machine.finalCreditPayout + "\n");
			}

			string spinStateText = string.Empty;
			switch (spinState)
			{
				case SpinState.Idle: GUI.color = new Color(0.85f, 0.85f, 1f); spinStateText = "|"; break;
				case SpinState.Windup: GUI.color = new Color(0.15f, 1f, 1f); spinStateText = "███"; break;
				case SpinState.Spin: GUI.color = new Color(0.15f, 1f, 0.15f); spinStateText = "███████"; break;
				case SpinState.EndOfSpin: GUI.color = new Color(1f, 1f, 0.5f); spinStateText = "███████████"; break;
			}

			string spinTypeText = slotsEngine.machine.spinType.ToString();

			GUI.Box(new Rect(Screen.width / 2 - width / 2, 80, width, 160), spinState.ToString() + "\n" + spinStateText + "\n" + (reelsSpinning > 0 ? reelsSpinning.ToString() : string.Empty) + "\n" + spinTypeText);
		}
	}
}
