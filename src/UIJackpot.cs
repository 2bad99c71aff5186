/*
 * Shows a ProgressiveJackpot's total on a label and tweens the widget in once the jackpot's data
 * is ready. Init subscribes to the claim event, calls DataReady and seeds a local display total;
 * UpdateLogic retries Init until that succeeds, then ticks the displayed value up in small random
 * steps. With selfInitForCurrentLevel it adopts Game.jackpot on enable, or deactivates itself when
 * there is none.
 */
using UnityEngine;
using System;
using pririto.storage;

public class UIJackpot : FrameSkipper
{
	// -- public section --
	
	public ProgressiveJackpot jackPot;
	public UILabel jackpotLabel;
	public ParticleSystem particleSystem;
	public BaseLightEffects lightEffects;
	public bool showWholeNumbers;

	[Tooltip("Turning this one will make this Jackpot take care of itself: Init itself, and show the current jackpot, if there is no jackpot on the current level it will hide itself.")]
	public bool selfInitForCurrentLevel;
	
	public float showDelay = 1.5f;
	
	private GameObject jackpotObject;
	private bool initialized = false;
	private bool shown = false;
	private bool listenerAdded = false;
	private UIPanel panel = null;

	/// <summary>
	/// Display-only total that drifts upward on its own; only Init and a claim set it back to the
	/// jackpot's values.
	/// </summary>
	private decimal jackpotTotal = 0;
	private string jackpotValue;
	private Vector3 originalScale = Vector3.zero;

	private GameObject JackPotObject
	{
		get
		{
			if (jackpotObject == null)
				jackpotObject = this.gameObject;
			
			return jackpotObject;
		}
	}
	
	
	void Awake() {
		jackpotLabel.text = string.Empty;
		panel = this.gameObject.GetComponent<UIPanel>();
		// Starting fully transparent lets the alpha tween in Show fade the panel in.
		if(panel != null) panel.alpha = 0;
	}

	void OnDestroy()
	{
		if (jackPot != null)
		{
			jackPot.jackPotClaimed -= OnJackPotClaimed;
		}
	}

	// Use this for initialization
	void Start ()
	{
		jackpotLabel.text = string.Empty;
		// Random.Range with ints excludes the upper bound, so each instance skips between 10 and
		// 59 frames.
		framesToSkip = UnityEngine.Random.Range(10, 60);
		
		// With this check this gameObject won't remain displayed in both the lobby and the game scene
		// see bug: CG-11197 CMP - Debug Console - Lobby (1 Denom) - Bottom Jackpot Links Visible in Top Links Section
		if (Game.currentScene == Game.GameScenes.game && Game.jackpot == null) {
			NGUITools.SetActive(this.gameObject, false);
		}
	}

    void OnEnable()
    {
		jackpotLabel.text = string.Empty;
        if (selfInitForCurrentLevel)
        {
            if (Game.jackpot != null)
            {
                jackPot = Game.jackpot;
                Init();
            }
            else
            {
                NGUITools.SetActive(this.gameObject, false);
            }
        }
        if (lightEffects != null)
        {
            lightEffects.Idle1();
        }
    }

    void OnDisable()
    {
        if(lightEffects != null)
        {
            lightEffects.ForceStopAllAnimations();
        }
    }

	public void Init()
	{
		if(initialized) return;
		if(jackPot == null) return;
		
		// The flag keeps a retry of Init after a failed DataReady from subscribing the handler
		// twice.
		if(!listenerAdded)
		{
			listenerAdded = true;
			jackPot.jackPotClaimed += OnJackPotClaimed;
		}
		
		initialized = jackPot.DataReady();
		jackpotLabel.text = jackPot.JackPotText;
		jackpotTotal = jackPot.currentJackpotTotal();
		
		// Fades in only after the first successful initialization, delayed by showDelay seconds.
		if(!shown && initialized)
			Show(true, showDelay);
	}

	public void ControlActiveState() 
	{
		if( jackPot == null && Game.currentScene == Game.GameScenes.game ) 
		{
			NGUITools.SetActive(JackPotObject, false);
		}
	}

	public void InitJackpotUI()
	{
		if (jackPot == null && jackpotObject != null)
		{
			NGUITools.SetActive(jackpotObject, false);
		}
	}

	protected override void UpdateLogic()
	{
		if(jackPot == null) return;
		
		// Until initialized, each update retries Init instead of ticking.
		if(initialized)
		{
			// Adds 1 to 19 per update, independently of the jackpot's own ticker.
			jackpotTotal += UnityEngine.Random.Range (1, 20);
			if (jackPot.Five_X_Jackpot)
			{
				// During the 5x sale the label shows one fifth of the total behind a (5x) tag, so
				// a total of 5000 is shown as (5x) followed by 1000.
				jackpotLabel.text = "(5x) " + (jackpotTotal / 5).ToString(showWholeNumbers ? Game.numberFormatInt : Game.numberFormat);
			}
			else
			{
				jackpotLabel.text = jackpotTotal.ToString(showWholeNumbers ? Game.numberFormatInt : Game.numberFormat);
			}
		}
		else Init();
	}

	public void forcedUIUpdate()
	{
		jackPot.forceUIUpdate();
		jackpotLabel.text = jackPot.JackPotText;
	}

	public void OnJackPotClaimed() 
	{
		jackpotTotal = jackPot.JackpotTotal;
	}
	
	public void Show(bool state, float delay)
	{
		if(jackPot == null) return;
		
		// A call with the current state is ignored, so running tweens are not restarted.
		if(shown == state) return;
		shown = state;
		
		if (originalScale == Vector3.zero)
			originalScale = this.transform.localScale;

		if(state)
		{
			var tweenScale = TweenScale.Begin(gameObject, 0.3f, originalScale);
			tweenScale.delay = delay;
			tweenScale.method = UITweener.Method.EaseInOut;
			
			var tweenAlpha = TweenAlpha.Begin(gameObject, 0.3f, 1f);
			tweenAlpha.delay = delay;
	        if(particleSystem) particleSystem.Play();
        }
        else
        {
            if(lightEffects != null)
            {
                lightEffects.ForceStopAllAnimations();
            }
			// Hiding shrinks to near zero rather than zero and starts at once, ignoring the delay
			// argument.
			var tweenScale = TweenScale.Begin(gameObject, 0.15f, new Vector3(0.01f, 0.01f, 1f));
			tweenScale.delay = 0f;
			
			var tweenAlpha = TweenAlpha.Begin(gameObject, 0.15f, 0f);
			tweenAlpha.delay = 0f;
	        if(particleSystem) particleSystem.Stop();
        }
    }

	public void SaveJackPot()
    {
		if( jackPot != null ) 
		{
			// Stores the jackpot under the current level's name, replacing any earlier entry.
			JackPots.ModifyAdd(LevelManager.CurrentLevel.levelName, jackPot);
		}
	}
}
