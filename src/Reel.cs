/*
 * Drives one slot reel's visuals: two symbol strips used as front and back buffers, a ring of
 * motion-blur sprites that rotates while the reel spins, and the tumble, nudge and stop
 * animations. Init builds both strips and caches the GoKit tween configs. Spin writes the
 * machine's result into the back strip, winds up the front one and schedules SpinStopped, which
 * swaps the buffers, bounces the reel and ends in OnReelHasSettled. Tumble and Nudge are other
 * paths that also end with the reel idle and flying-symbol effects fired. Every state change is
 * reported to ReelsManager, which coordinates all reels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Reel : MonoBehaviour 
{
	/// <summary>
	/// Update turns the blur ring only in spinning or stopping, and Stop, SpinLonger and
	/// ShowNearHitEffect act only from spinning.
	/// </summary>
	public enum ReelState
	{
		idle,
		spinning,
		stopping,
	}
	
	/// <summary>
	/// Goes to spinning in Spin, Nudge or Tumble, to stopping in Stop or SpinStopped, and back to
	/// idle in OnReelHasSettled or OnTumbleHasSettled.
	/// </summary>
	private ReelState currentReelState = ReelState.idle;
	
	[System.NonSerialized]
	public int reelNumber = 0;								//EL CARRETE PERTENECIENTE SEGUN MQUINA DE TRAGADORA.
															
	/// <summary>
	/// Its sign sets the rotation direction and picks which of the two cached tween configs is
	/// used; only SetSpinDirection(int) changes it.
	/// </summary>
	private int spinDirection = 1;
	/// <summary>
	/// Spin replaces this with a random extra speed, but it only reaches rotationStep when
	/// SetSpinDirection(int) next runs.
	/// </summary>
	private float spinSpeedRandomize = 0.2f;
	private float winBoxRowHeight = 196;

	[System.NonSerialized]
	public List<Reel2DSymbolsStrip> reel2DSymbolStrips = new List<Reel2DSymbolsStrip>();	//SIMBOLOS CREADOS CON BASE EN SPRITES UI [2D]

	/// <summary>
	/// Index of the back strip, which receives the next result; with two strips the front index is
	/// always the other one.
	/// </summary>
	int currentBackBufferIndex = 0;							//BUFFER DE SIMBOLO INICIALIZADO EN '0' [CERO].
	ReelDisplayConfig reelDisplayConfig;					//CONFIGURACIÓN DE CARRETES.

	public Transform symbolsRoot;							//RAIZ DE SIMBOLO GRAFICO
	public UIPanel motionBlurRoot;							//RAIZ DE MOTIONBLUR GRAFICO

	private UnityEngine.GameObject[] winBoxHighlighters;	//OBJETO DE RESALTADO SI EXISTE ALGUNA COINCIENCIA 'WINBOX' -CAJA DE MONEDAS-.
	public Reel2DSymbolsStrip reel2DSymbolsStripPrefab;
	public ParticleSystem tumblerParticleBurstPrefab;		//PREFIJO DE EFECTO DE PARTICULA CADA QUE EL SIMBOLOS SE ROMPE
	[System.NonSerialized]
	public ParticleSystem[] tumblerParticleBurst;			//DECLARACION DE PREFIJO DE PARTICULAS.
	
	SymbolColorSet symbolColorSet;
	UISprite[] motionBlurSymbolSprites;						//DATOS DE REFERENCIAS A CADA 'SIMBOLO' CON TIPO ACORDE A NGUI. BLURMOTIONITEMS -
	UISprite[] motionBlurBGSprites;							//DATOS PERTENECIENTES A 'BLURMOTION' - FONDO -. -NGUI-.
	TweenAlpha motionBlurRootTweener;						//REFERENCIA A 'TweenAlpha' [NGUI].
	[System.NonSerialized]
	public float originalRadius;
		
	[System.NonSerialized]
	public ReelAnimationConfiguration animConfig;			//CONFIGURACION DE LA ANIMACIÓN DE CREACION DE SIMBOLOS, TIEMPO DE MOVIMIENTOS, RESETUP DE POSICIÓN INICIAL, ETC.
	/// <summary>
	/// Degrees between neighbouring blur sprites around the ring, set in CreateMotionBlurSymbols.
	/// </summary>
	float stopAngleIncrement = 0f;

	/// <summary>
	/// Index 0 holds the wind-up for a positive spin direction and index 1 for a negative one;
	/// target positions are fixed when Init runs.
	/// </summary>
	GoTweenConfig[] moveToConfig;							//CONFIGURACIÓN DE DIRECCIÓN DE CADA DIRECTRIZ DE SIMBOLOS. -LISTA-
	/// <summary>
	/// Same indexing as moveToConfig, for the bounce played when the reel stops.
	/// </summary>
	GoTweenConfig[] punchPositionConfig;

	SlotsEngine slotsEngine;								//REFERENCIA A CONECTOR DE MOTOR DE CARRETES.
	
	float angle = 0;
	float nextStopAngle = 0;
	Vector3 rotationStep = Vector3.zero;
	
	/// <summary>
	/// True from Spin until WindUpComplete or SpinStopped; while set, Update leaves the blur ring
	/// still so the wind-up tween alone moves the reel.
	/// </summary>
	bool inWindup = false;
	/// <summary>
	/// Time.time at which the scheduled stop falls; Update slows the ring during the last 0.7
	/// seconds before it.
	/// </summary>
	float spinFinishTime = 0f;

	/// <summary>
	/// Only SetSpinDirection(bool) writes this.
	/// </summary>
	bool alternateSpinDirection = true;

	/// <summary>
	/// With two strips, back index 0 gives front 1 and back 1 gives front 0, so one swap flips the
	/// roles.
	/// </summary>
	int currentForeBufferIndex
	{
		get{ return (currentBackBufferIndex + 1) % reel2DSymbolStrips.Count; }
	}
	
	/// <summary>
	/// Resolves the engine, display config and colour set before Init runs; symbolColorSet may stay
	/// null, and later uses test it first.
	/// </summary>
	void Awake () 
	{
		slotsEngine = MonoSingletonSelfGenerating<SlotsEngine>.Instance;
		reelDisplayConfig = MonoSingleton<ReelsManager>.Instance.reelDisplayConfig;
		originalRadius = reelDisplayConfig.motionBlurRadius;
		symbolColorSet = FindObjectOfType(typeof(SymbolColorSet)) as SymbolColorSet;
	}
	
	[System.NonSerialized]
	public Vector3 foregroundOffset = new Vector3(0,0,0);
	[System.NonSerialized]
	public Vector3 backgroundOffset = new Vector3(0,0,10);

	/// <summary>
	/// Needs reelNumber set and the machine holding symbols, since both strips and the blur ring
	/// are filled from it. Strip 0 gets no position strip and strip 1 gets the foreground one when
	/// SymbolPositions2D exists; strip 1 starts as front and is the only one shown.
	/// </summary>
	public void Init()
	{
		animConfig = Instantiate(MonoSingleton<ReelsManager>.Instance.AnimConfig) as ReelAnimationConfiguration;

		SymbolPositions2D.PositionStrip positionStackForeground = null;
		if (SymbolPositions2D.Instance != null)
		{
			positionStackForeground = SymbolPositions2D.Instance.CreateStrip();
		}

		string[] symbols = new string[slotsEngine.machine.numberOfRows + 2];
		for (int i = 0; i < symbols.Length; ++i)
		{
			symbols[i] = slotsEngine.machine.GetSymbol(reelNumber, i - 1);
		}

		CreateSymbolStrip(null);
		CreateSymbolStrip(positionStackForeground);

		ShowSymbolStrip(true, true);
		
		// The bool overload only stores alternateSpinDirection; rotationStep stays zero until
		// SetSpinDirection(int) is called.
		SetSpinDirection(true);

		moveToConfig = new GoTweenConfig[2];
		punchPositionConfig = new GoTweenConfig[2];
		for(int i = 0; i < 2; ++i)
		{
			// With windUpAmt 20 and a parent at y 0, config 0 targets y 20 and config 1 targets y
			// -20; finishing either calls WindUpComplete.
			int direction = (i == 0) ? 1 : -1;
	
			moveToConfig[i] = new GoTweenConfig()
 			 	.localPosition(new Vector3(0,(reel2DSymbolStrips[currentForeBufferIndex].transform.parent.localPosition.y + animConfig.windUpAmt) * direction, reel2DSymbolStrips[currentForeBufferIndex].transform.parent.localPosition.z)
										, false)
 			 	.setEaseType(animConfig.windUpEaseType) 
 			 	.onComplete(spinComplete => { WindUpComplete(); });

			// The bounce target is a sixteenth of stopBounceAmt against the direction:
			// stopBounceAmt 32 gives y -2 for direction +1 and +2 for -1, played with a punch ease
			// that ends in OnReelHasSettled.
			punchPositionConfig[i] = new GoTweenConfig()
 			 	.localPosition(new Vector3(0, -animConfig.stopBounceAmt / 16f * direction, reel2DSymbolStrips[currentBackBufferIndex].gameObject.transform.parent.localPosition.z)
 			 						,false)
 			 	.setEaseType(GoEaseType.Punch) 
 			 	.onComplete(punchFinished => { OnReelHasSettled(); });
		}

		CreateMotionBlurSymbols();

		motionBlurRootTweener = motionBlurRoot.gameObject.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
		ShowMotionBlur(false);
		
		// Tumbler machines hide the off-screen symbols and place one particle burst per visible
		// row at the back strip's symbol positions; the bursts are never moved afterwards.
		if(MonoSingleton<ReelsManager>.Instance.isTumbler)
		{
			SetPeripherierySymbolsVisible(false);
			tumblerParticleBurst = new ParticleSystem[slotsEngine.machine.numberOfRows];
			for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
			{
				GameObject go = NGUITools.AddChild(gameObject, tumblerParticleBurstPrefab.gameObject);
				tumblerParticleBurst[i] = go.GetComponent<ParticleSystem>();
				tumblerParticleBurst[i].transform.position = GetSymbolPosition(i);
			}
		}
		
		// DoubleDiamond strips pool three symbols and start with no scrolling offset.
		if(slotsEngine.machine.type == SlotMachine.MachineType.DoubleDiamond)
		{
			foreach(Reel2DSymbolsStrip strip in this.reel2DSymbolStrips)
			{
				strip.PoolSymbols(3);
				strip.SetScrollingSymbols(0, 0);
			}
		}
	}
	

	
	// Update is called once per frame
	public void Update()
	{
		if(inWindup) return;
		
		if( currentReelState == ReelState.spinning
		   || currentReelState == ReelState.stopping)
		{
			// Inside the last 0.7 seconds the speed factor is read from the curve at 0-to-1
			// progress: with 0.35 seconds left it is read at 0.5. Before that window and after
			// spinFinishTime the factor stays 1.
			float decelerationTime = 0.7f;
			float factor = 1f;
			float timeLeft = spinFinishTime - Time.time;
			
			if(timeLeft > 0 && timeLeft < decelerationTime)
			{
				factor = MonoSingleton<ReelsManager>.Instance.AnimConfig.decelerationCurve.Evaluate((decelerationTime - timeLeft) / decelerationTime);
			}
			
			// The step is applied once per frame and scaled by timeScale, not by frame time.
			motionBlurRoot.transform.Rotate(rotationStep * Time.timeScale * factor);
		}
	}

	/// <summary>
	/// rotationStep turns about x, negative for direction +1; spinSpeed 10 plus randomize 0.2 with
	/// direction 1 gives -10.2 degrees per frame.
	/// </summary>
	public void SetSpinDirection(int direction)
	{
		spinDirection = direction;
		rotationStep = new Vector3( -(animConfig.spinSpeed + spinSpeedRandomize) * spinDirection, 0, 0);
	}
	
	public void Spin()
	{
		currentReelState = ReelState.spinning;
		MonoSingleton<ReelsManager>.Instance.ReelChangedSpinningState(true);

		// Clears any SpinStopped or OnTumbleHasSettled still pending from an earlier spin.
		CancelInvoke();
		float wTime = animConfig.windUpTime;
		if (slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
			wTime = 0.6f;
		// Staggered style overrides the free-spin time because it is checked later. With
		// windUpTime 0.5, staggerTime 0.1 and 5 reels, reel 0 gets 0.0 s and reel 4 gets 0.4 s.
		if(MonoSingleton<ReelsManager>.Instance.spinStyle == ReelsManager.SpinStyle.Staggered)
			wTime = animConfig.windUpTime + reelNumber * animConfig.staggerTime - animConfig.staggerTime * slotsEngine.machine.numberOfReels;
			
		spinSpeedRandomize = UnityEngine.Random.Range(0, animConfig.spinSpeedRandomize);
		
		// Tumbler reels reset the back strip's visible symbols, hide that strip and show the
		// off-screen symbols before the spin.
		if(MonoSingleton<ReelsManager>.Instance.isTumbler)
		{
			for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
			{
				reel2DSymbolStrips[currentBackBufferIndex].GetSymbolByIndex(i+1).ResetPosition();
			}
			
			ShowSymbolStrip(false, false);
			SetPeripherierySymbolsVisible(true);
		}
		
		// The result goes into the back strip while the front strip stays on screen; SpinStopped
		// swaps them.
		UpdateNextSymbolStripSprites(true);

		if (slotsEngine.machine.type == SlotMachine.MachineType.MysteryStacks)
		{
			RefreshMotionBlurSymbols();
		}

		// Stops any wind-up or bounce still running. Both strips are created under symbolsRoot, so
		// the back and front parents are normally the same transform.
		Go.killAllTweensWithTarget(motionBlurRoot.transform);
		Go.killAllTweensWithTarget(reel2DSymbolStrips[currentBackBufferIndex].gameObject.transform.parent);

		Go.to(reel2DSymbolStrips[currentForeBufferIndex].gameObject.transform.parent, 
		      wTime,
		      moveToConfig[GetCachedGoKitIndexForSpinDirection()]);
	    
		inWindup = true;
	}
	
	/// <summary>
	/// Scrolls the front strip by nudgeSteps symbols without the blur ring and ends through
	/// NudgeComplete. A step count of zero is logged but the method still runs.
	/// </summary>
	public void Nudge(int nudgeSteps, float delay)
	{
		if(nudgeSteps == 0)
		{
			Debug.LogError("nudgeSteps is 0. Should be > or < than 0.");
		}
		
		// For nudgeSteps 2 the strip gets 3 and -2; for -1 it gets -2 and 1.
		reel2DSymbolStrips[currentForeBufferIndex].SetScrollingSymbols(nudgeSteps + Math.Sign(nudgeSteps), nudgeSteps*-1);
		
		currentReelState = ReelState.spinning;
		MonoSingleton<ReelsManager>.Instance.ReelChangedSpinningState(true);
		CancelInvoke();
		
		SetPeripherierySymbolsVisible(true);
		UpdateNextSymbolStripSprites(true);
		
		Transform parentTransform = reel2DSymbolStrips[currentForeBufferIndex].gameObject.transform.parent;
		
		Go.killAllTweensWithTarget(reel2DSymbolStrips[currentBackBufferIndex].gameObject.transform.parent);
		
		float symbolSpacingY = MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolSpacing * MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolAspectRatio;
        // With symbolSpacing 200, aspect ratio 1, parent scale 1 and 2 steps, the parent moves to
        // y 400.
        float jumpTo = nudgeSteps * symbolSpacingY * parentTransform.localScale.y;
		
        GoTweenConfig conf = new GoTweenConfig()
 			 .localPosition(new Vector3(parentTransform.localPosition.x, jumpTo, parentTransform.localPosition.z)
			 						,false)
 			 .setEaseType(GoEaseType.Linear)
			 .setDelay(delay)
 			 .onComplete(spinComplete => { NudgeComplete(); });
		
		Go.to(parentTransform, 0.6f, conf);
	}

	/// <summary>
	/// Called by the wind-up tween. It hides the front strip so only the blur ring shows, then
	/// schedules SpinStopped after spinTime plus spinTimeIncrement per reel: spinTime 2 and
	/// increment 0.3 give 2.9 seconds on reel 3.
	/// </summary>
	public void WindUpComplete()
	{
		ShowSymbolStrip(true, false);
		inWindup = false;
		float spinTime = animConfig.spinTime + (animConfig.spinTimeIncrement * reelNumber);
		spinFinishTime = Time.time + spinTime;
		Invoke("SpinStopped", spinTime);
		ShowMotionBlur(true);
		
		MonoSingleton<ReelsManager>.Instance.OnReelsFinishedWindUp();
	}
	
	/// <summary>
	/// Cascades instead of spinning: the front strip's symbols fall away on normal or bonus spins
	/// or burst on respins, the back strip drops the new symbols in, then the swap makes the
	/// animated strip the shown front.
	/// </summary>
	public void Tumble()
	{
		currentReelState = ReelState.spinning;
		MonoSingleton<ReelsManager>.Instance.ReelChangedSpinningState(true);

		UpdateNextSymbolStripSprites(true);
		
		if(slotsEngine.machine.spinType == SlotMachine.SpinType.NORMAL || slotsEngine.machine.spinType == SlotMachine.SpinType.BONUS)
		{
			TumbleFallAway();
		}
		else if(slotsEngine.machine.spinType == SlotMachine.SpinType.RESPIN)
		{
			TumbleBurst();
		}
		
		TumbleAnimate();

		SwapSymbolStripBuffers();
		ShowSymbolStrip(true, true);
		SetPeripherierySymbolsVisible(false);
	}
	
	/// <summary>
	/// Walks rows from bottom to top. Only rows with a positive drop amount fall, each starting
	/// later by tumbleBetweenIncrement; other rows snap back. With a start of 0.05, increment 0.1
	/// and tumbleInDelay 0.3, drops on rows 2 and 0 start at 0.35 s and 0.45 s.
	/// </summary>
	public void TumbleAnimate()
	{
		float totalTime = 0;
		TumblerSlotMachine machine = slotsEngine.machine as TumblerSlotMachine;
		
		float dropDelay = UnityEngine.Random.Range(0, 0.1f);
		
		for(int i = slotsEngine.machine.numberOfRows - 1; i >= 0; --i)
		{
			int changeAmt = machine.symbolDropAmount[reelNumber, i];
			if(changeAmt > 0)
			{
				float tumbleDelay = dropDelay;
				
				if(slotsEngine.machine.spinType == SlotMachine.SpinType.NORMAL || slotsEngine.machine.spinType == SlotMachine.SpinType.BONUS)
				{
					tumbleDelay += MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleInDelay;
				}
				
				if(tumbleDelay > totalTime)
				{
					totalTime = tumbleDelay;
				}
				
				reel2DSymbolStrips[currentBackBufferIndex].GetSymbolByIndex(i+1).FallFrom(changeAmt, tumbleDelay);
				dropDelay += MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleBetweenIncrement;
			}
			else
			{
				reel2DSymbolStrips[currentBackBufferIndex].GetSymbolByIndex(i+1).ResetPosition();
			}
		}

		// Replaces any earlier settle timer; it waits for the latest drop start plus tumbleInTime
		// and 0.2 s.
		CancelInvoke();
		Invoke("OnTumbleHasSettled", totalTime + MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleInTime + .2f);
	}
	
	/// <summary>
	/// The top row gets the longest delay: with 3 rows and increment 0.1, row 0 adds 0.3 s and row
	/// 2 adds 0.1 s, so the bottom goes first.
	/// </summary>
	void TumbleFallAway()
	{
		float dropDelay = UnityEngine.Random.Range(0, 0.1f);
		for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
		{
			float time = MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleOutDelay + 
				(MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleBetweenIncrement * (slotsEngine.machine.numberOfRows - i)) + 
					dropDelay;
			reel2DSymbolStrips[currentForeBufferIndex].GetSymbolByIndex(i+1).FallAway(time);
		}
	}
	
	/// <summary>
	/// Hides the front strip and plays the particle burst, with a random start delay under 0.12 s,
	/// for each row the machine marks as bursting.
	/// </summary>
	void TumbleBurst()
	{
		ShowSymbolStrip(true, false);
		
		TumblerSlotMachine machine = slotsEngine.machine as TumblerSlotMachine;
		for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
		{
			if(machine.burstingSymbols[reelNumber, i])
			{
				tumblerParticleBurst[i].startDelay = UnityEngine.Random.Range(0, 0.12f);
				tumblerParticleBurst[i].Play();
			}
		}
	}
	
	/// <summary>
	/// SpinStopped swaps the buffers first; the cleanup then waits a frame in NudgeLate.
	/// </summary>
	void NudgeComplete()
	{
		SpinStopped();
		StartCoroutine(NudgeLate());
	}
	
	/// <summary>
	/// One frame later the strip that was nudged, now back, is hidden, moved back to zero and
	/// cleared of scrolling, and the machine symbols are written onto the shown front.
	/// </summary>
	IEnumerator NudgeLate()
	{
		yield return null;
		ShowSymbolStrip(false, false);
		ZeroReelPosition(currentBackBufferIndex);
		reel2DSymbolStrips[currentBackBufferIndex].SetScrollingSymbols(0, 0);
		UpdateNextSymbolStripSprites(false);
	}
	
	void OnTumbleHasSettled()
	{
		// Only reel 0 reports stopping here, so the manager hears it once per tumble rather than
		// once per reel.
		if (reelNumber == 0)
			MonoSingleton<ReelsManager>.Instance.OnReelsStopping();
		currentReelState = ReelState.idle;
		MonoSingleton<ReelsManager>.Instance.ReelChangedSpinningState(false);
		
		ShowFlyingSymbolEffects();
	}
	
	void ShowSymbolStrip(bool foregroundBuffer, bool show)
	{
		NGUITools.SetActive(reel2DSymbolStrips[(foregroundBuffer) ? currentForeBufferIndex : currentBackBufferIndex].gameObject, show);
	}
	
	void SwapSymbolStripBuffers()
	{
		currentBackBufferIndex = currentForeBufferIndex;
	}
	
	/// <summary>
	/// Strip positions -1 to numberOfRows map to indices 0 to numberOfRows+1, which is why row
	/// lookups elsewhere add one. Strips are named with the running count, so the first gets " 1",
	/// and start inactive.
	/// </summary>
	public void CreateSymbolStrip(SymbolPositions2D.PositionStrip positionStrip)
	{
		if(symbolsRoot == null)
		{
			Debug.LogError("reel2DSymbolRoot.gameObject is null as fuck");
		}
		if(reel2DSymbolsStripPrefab == null)
		{
			Debug.LogError("reel2DSymbolsStripPrefab.gameObject is null as fuck");
		}
		GameObject go = NGUITools.AddChild(symbolsRoot.gameObject, reel2DSymbolsStripPrefab.gameObject);
		Reel2DSymbolsStrip s = go.GetComponent(typeof(Reel2DSymbolsStrip)) as Reel2DSymbolsStrip;

		s.Init(this);

		for(int i = 0; i < slotsEngine.machine.numberOfRows + 2; ++i)
		{
			int position = i - 1;
			s.SetSymbol(slotsEngine.machine.GetSymbol(reelNumber, position), position);
		}
		reel2DSymbolStrips.Add(s);
		s.name = reel2DSymbolsStripPrefab.name + " " + reel2DSymbolStrips.Count;

		if (positionStrip != null)
		{
			for (int i=0; i<slotsEngine.machine.numberOfRows + 2; i++)
			{
				positionStrip.Add(s.GetSymbolByIndex (i).transform, MonoSingleton<ReelsManager>.Instance.reelsCamera);
			}
		}

		NGUITools.SetActive(go, false);
	}
	
	/// <summary>
	/// Covers one position above and one below the visible rows; the default writes to the back
	/// strip, false writes to the front.
	/// </summary>
	public void UpdateNextSymbolStripSprites(bool setOnBackBuffer = true)
	{
		for(int i = -1; i <= slotsEngine.machine.numberOfRows; ++i)
		{
			SetSymbol(slotsEngine.machine.GetSymbol(reelNumber, i), i, setOnBackBuffer);
		}
	}
	
	public Reel2DSymbolsStrip GetCurrentReelSymbolStrip()
	{
		return reel2DSymbolStrips[currentForeBufferIndex];
	}

	void SetSymbol(string symbol, int position, bool setOnBackBuffer = true)
	{
		Reel2DSymbolsStrip s = reel2DSymbolStrips[currentBackBufferIndex];
		if (!setOnBackBuffer)
		{
			s = reel2DSymbolStrips[currentForeBufferIndex];
		}
		s.SetSymbol(symbol, position);
	}
	
	/// <summary>
	/// true returns the front strip, false the back.
	/// </summary>
	public Reel2DSymbolsStrip GetSymbolStrip(bool current = true)
	{
		if (current)
		{
			return reel2DSymbolStrips[currentForeBufferIndex];
		}
		else
		{
			return reel2DSymbolStrips[currentBackBufferIndex];
		}
	}
	
	/// <summary>
	/// Ends a spin, either from its timer or from Stop or SpinLonger. The swap shows the strip
	/// filled in Spin, the blur ring hides a frame later, and the reel bounces unless the manager
	/// is nudging.
	/// </summary>
	public void SpinStopped()
	{	
		
		if(MonoSingleton<ReelsManager>.Instance.debugLog)
			Debug.LogError("SpinStopped() "+reelNumber+"("+gameObject.name+")  (spinning: "+MonoSingleton<ReelsManager>.Instance.GetReelsSpinning()+")");	

		MonoSingleton<ReelsManager>.Instance.OnReelsStopping();
		
		currentReelState = ReelState.stopping;
			
		SwapSymbolStripBuffers();
		ShowSymbolStrip(true, true);
		ShowMotionBlur(false);
		
		if (playingAnticipationEffect)
		{
			MonoSingleton<ReelsManager>.Instance.reelFX.Stop<ReelFX.ReelFXTypeReelBorderRacer>(reelNumber);
			
			
			if (isLastReel())
			{
				MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.reels.StopSpinLongerLoop();
			}
		}
		
		Go.killAllTweensWithTarget(motionBlurRoot.transform);
		Go.killAllTweensWithTarget(reel2DSymbolStrips[currentBackBufferIndex].gameObject.transform.parent);
		
		motionBlurRoot.transform.localRotation.eulerAngles.Set(nextStopAngle, 0, 0);
		
		if(MonoSingleton<ReelsManager>.Instance.GetSpinState() == ReelsManager.SpinState.Nudging)
		{
			OnReelHasSettled();
		}
		else
		{
			// The back parent is reset to zero before the punch so the bounce starts from rest
			// instead of the wind-up offset.
			ZeroReelPosition(currentBackBufferIndex);
			Go.to(reel2DSymbolStrips[currentBackBufferIndex].gameObject.transform.parent, 
			      animConfig.stopBounceTime,
			      punchPositionConfig[GetCachedGoKitIndexForSpinDirection()]);
			
		}
		
		if(slotsEngine.machine.type == SlotMachine.MachineType.FiveStar)
		{
			MonoSingleton<FreeSpinUI>.Instance.fiveStarsFillBar.SpinFinished(reelNumber);
		}
		
		// The near-hit loop includes this reel, but it is already stopping, so SpinLonger and
		// ShowNearHitEffect have no effect on it.
		if(slotsEngine.machine.nearHitAfterReel == reelNumber)
		{
			for(int i = slotsEngine.machine.nearHitAfterReel; i < slotsEngine.machine.numberOfReels; ++i )
			{
				MonoSingleton<ReelsManager>.Instance.reels[i].SpinLonger(reelDisplayConfig.spinLongerTime);
				MonoSingleton<ReelsManager>.Instance.reels[i].ShowNearHitEffect();
			}
			
			if(!MonoSingleton<ReelsManager>.Instance.spinCancelled)
				MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.reels.PlaySpinLongerLoop();
		}
		
		PrehighlightSymbols();

		if( !MonoSingleton<ReelsManager>.Instance.isTumbler)
			MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.reels.stop.PlayNext();

		inWindup = false;
	}

	/// <summary>
	/// Reschedules the stop at stopDelay per reel: stopDelay 0.2 stops reel 3 after 0.6 s and reel
	/// 0 at once. Once stopping, SpinLonger no longer applies.
	/// </summary>
	public void Stop()
	{
		// only stop if we aren't already stopped or stopping
		if( currentReelState == ReelState.spinning )
		{
			MonoSingleton<ReelsManager>.Instance.OnReelsStopping();

			currentReelState = ReelState.stopping;
			CancelInvoke("SpinStopped");
			Invoke("SpinStopped", reelDisplayConfig.stopDelay * reelNumber);
		}
	}

	void OnReelHasSettled()
	{
		if (isLastReel())
		{
			// Only the last reel hides the win boxes, once per spin.
			MonoSingleton<WinBoxes>.Instance.HideAll(false);
		}

		currentReelState = ReelState.idle;
		MonoSingleton<ReelsManager>.Instance.ReelChangedSpinningState(false);
		ShowFlyingSymbolEffects();
	}
	
	/// <summary>
	/// Adds a win box on each special symbol in the visible rows unless the machine is ways-pay,
	/// and plays one sound for the group. BlazingSevens checks only row 1.
	/// </summary>
	void PrehighlightSymbols()
	{
		string soundSymbol = string.Empty; 

		int startRow = 0;
		int numRow=slotsEngine.machine.numberOfRows;
		if(slotsEngine.machine.type == SlotMachine.MachineType.BlazingSevens)
		{
			startRow = 1;
			numRow=2;
		}
		
		for(int i = startRow; i < numRow; ++i)
		{
			string symbol = slotsEngine.machine.GetSymbol(reelNumber, i);

			if (symbol == SlotMachine.SYMBOL_SPECIAL 
				|| symbol == SlotMachine.SYMBOL_SCATTER 
				|| symbol == SlotMachine.SYMBOL_FREESPIN 
				|| symbol == SlotMachine.SYMBOL_MINIGAME 
				|| symbol == SlotMachine.SYMBOL_WILD
				|| symbol == SlotMachine.SYMBOL_JACKPOT)
			{
				if (!slotsEngine.machine.waysPay) // Don't highlight scatter symbols for  ways pay machines
				{
					MonoSingleton<WinBoxes>.Instance.AddWinBox(reelNumber, i, 0, Color.clear, false, -1,true, true);
				}
				
				// The first special symbol sets the sound, and a wild found later replaces it.
				if (soundSymbol == string.Empty)
				{
					soundSymbol = symbol;
				}
				else if (symbol == SlotMachine.SYMBOL_WILD)
				{
					// play wild sound over scatter sound
					soundSymbol = symbol;
				}
			}
		}
		
		if (soundSymbol != string.Empty)
		{
			PlaySoundBasedOnSymbol(soundSymbol);
		}
	}
	

	
	/// <summary>
	/// Scatter-type symbols play scatterStop, wild plays getWild, and the rest play getStar.
	/// </summary>
	void PlaySoundBasedOnSymbol(string symbolSound)
	{
		if (symbolSound == SlotMachine.SYMBOL_SPECIAL 
			|| symbolSound == SlotMachine.SYMBOL_SCATTER 
			|| symbolSound == SlotMachine.SYMBOL_FREESPIN)
		{
			MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.reels.scatterStop.PlayNext();
		}
		else if (symbolSound == SlotMachine.SYMBOL_WILD)
		{
			MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.PlaySound(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.rewards.getWild);
		}
		else
		{
			MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.PlaySound(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.rewards.getStar);
		}
	}
	
	/// <summary>
	/// Keeps z and puts x and y back to zero.
	/// </summary>
	void ZeroReelPosition(int bufferIndex)
	{
		Vector3 ZeroPosition = new Vector3(0, 0, reel2DSymbolStrips[bufferIndex].gameObject.transform.parent.localPosition.z);
		reel2DSymbolStrips[bufferIndex].gameObject.transform.parent.localPosition = ZeroPosition;
	}
	
	/// <summary>
	/// Runs after a reel settles, in three separate passes: free-spin symbols when the machine
	/// counts any, power symbols when a charge hit, and bible symbols when any were awarded. XP
	/// symbols are checked every time.
	/// </summary>
	void ShowFlyingSymbolEffects()
	{
		int wheelHighlighted = 0;
		
		if(slotsEngine.machine.numFreespinSymbols > 0)
		{
			for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
			{
				if(slotsEngine.machine.GetSymbol(reelNumber, i) == SlotMachine.SYMBOL_FREESPIN)
				{
					if(slotsEngine.machine.type == SlotMachine.MachineType.FiveStar)
					{
						if(MonoSingleton<FreeSpinUI>.Instance.fiveStarsFillBar.IsFilled(reelNumber) == false)
						{
							float delay;
							// NOTE: We want to fill the spin counter from left to right.
							delay = 0.5f + (i / 3f) + ((++wheelHighlighted) * 0.15f);
							MonoSingleton<WinBoxes>.Instance.CreateFlyingStarEffect(reelNumber, i, MonoSingleton<FreeSpinUI>.Instance.fiveStarsFillBar.filledStars[reelNumber].flyToPoint, string.Empty, MonoSingleton<FreeSpinUI>.Instance.fiveStarsFillBar.gameObject, delay, false);
							// On FiveStar every free-spin symbol is swapped to wild, whether or
							// not a star flies.
							MonoSingleton<ReelsManager>.Instance.SwapSymbol(reelNumber, i, SlotMachine.SYMBOL_WILD);
						}
						else
						{
							MonoSingleton<ReelsManager>.Instance.SwapSymbol(reelNumber, i, SlotMachine.SYMBOL_WILD);
						}
					}
					else if(slotsEngine.machine.type == SlotMachine.MachineType.Stacked)
					{
						if(slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN && slotsEngine.machine.freespinsGained > 0)
						{
							float delay = 0.5f + (i / 3f) + (++wheelHighlighted * 0.15f);
							MonoSingleton<WinBoxes>.Instance.CreateFlyingStarEffect(reelNumber, i, MonoSingleton<FreeSpinUI>.Instance.freeSpinStatusBar.spinsRemainingLabel.transform, "+" + slotsEngine.machine.freespinsGained, null, delay);
						}
					}
					else if(slotsEngine.machine.type == SlotMachine.MachineType.ReelsOne || MonoSingleton<ReelsManager>.Instance.isTumbler)
					{
						if(slotsEngine.machine.spinType == SlotMachine.SpinType.FREESPIN)
						{
							float delay =0.5f + (++wheelHighlighted * 0.15f);
							MonoSingleton<WinBoxes>.Instance.CreateFlyingStarEffect(reelNumber, i, MonoSingleton<FreeSpinUI>.Instance.bonusStarsBar.GetNextBonusStar(), string.Empty, MonoSingleton<FreeSpinUI>.Instance.bonusStarsBar.gameObject, delay);
						}
					}
				}
			}
		}
		
		if(slotsEngine.power_up_charge_hit)
		{
			for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
			{
				if(slotsEngine.machine.GetSymbol(reelNumber, i) == SlotMachine.SYMBOL_POWER)
				{
					MonoSingleton<WinBoxes>.Instance.AddWinBoxLightning(reelNumber, i);
					GameObject goal = GameObject.FindGameObjectWithTag("PowerUpParticleDestination");
					if (goal != null)
					{
						MonoSingleton<WinBoxes>.Instance.CreateFlyingPowerUpEffect(reelNumber, i, goal.transform);
					}
					else
					{
						Debug.LogError("Did not find object with tag PowerUpParticleDestination to fly to");
					}
				}
			}
		}
		
		if (slotsEngine.biblesAwarded > 0)
		{
			for (int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
			{
				if (slotsEngine.machine.GetSymbol(reelNumber, i) == SlotMachine.SYMBOL_BIBLE)
				{
					MonoSingleton<WinBoxes>.Instance.AddWinBoxLightning(reelNumber, i);
					GameObject goal = GameObject.FindGameObjectWithTag("PowerUpParticleDestination");
					if (goal != null)
					{
						MonoSingleton<WinBoxes>.Instance.CreateFlyingBibleEffect(reelNumber, i, goal.transform);
					}
					else
					{
						Debug.LogError("Did not find object with tag PowerUpParticleDestination to fly to");
					}
				}
			}
		}
		
		// XP symbols get a red win box and fly toward the object tagged RubyExpBar.
		for(int i = 0; i < slotsEngine.machine.numberOfRows; ++i)
		{
			if(slotsEngine.machine.GetSymbol(reelNumber, i) == SlotMachine.SYMBOL_XP)
			{
				MonoSingleton<WinBoxes>.Instance.AddWinBox(reelNumber, i, 0, Color.red, true, -1, true, false);
				GameObject expBarDestination = GameObject.FindGameObjectWithTag("RubyExpBar");
				if (expBarDestination != null)
				{
					FlyingExpSymbolHandler.Instance.CreateFlyingEffect(reelNumber, i, expBarDestination.transform);
				}
				else
				{
					Debug.LogError("Did not find object with tag PowerUpParticleDestination to fly to");
				}
			}
		}
	}
	
	/// <summary>
	/// Showing is immediate, but hiding waits a frame, so a hide is applied after any show made in
	/// the same frame.
	/// </summary>
	public void ShowMotionBlur(bool state)
	{
		if(state == true)
		{
			motionBlurRoot.alpha = 1;
		}
		else
		{
			StartCoroutine(SetMotionBlurNextFrame(state));
		}
	}
	
	IEnumerator SetMotionBlurNextFrame(bool state)
	{
		yield return null;
		// this is a bandaid to allow hit particles to render and flicker the wheel, 
		// where the rest of the frame would be rendered 
		
		if(state == true)
		{
			motionBlurRoot.alpha = 1;
		}
		else
		{
			motionBlurRoot.alpha = 0;
		}
	}

	public void SetSpinDirection(bool state)
	{
		alternateSpinDirection = state;
	}
	

	/// <summary>
	/// Only a spinning reel is extended; all pending invokes are cancelled and SpinStopped is
	/// rescheduled extraTime from now.
	/// </summary>
	public void SpinLonger(float extraTime)
	{
		// only stop if we aren't already stopped or stopping
		if(currentReelState == ReelState.spinning)
		{
			CancelInvoke();
			Invoke("SpinStopped", extraTime);
		}
	}
	
	bool playingAnticipationEffect = false;
	/// <summary>
	/// Starts the border effect only on a spinning reel and sets the flag SpinStopped reads to stop
	/// it.
	/// </summary>
	public void ShowNearHitEffect()
	{
		if(currentReelState == ReelState.spinning)
		{
			playingAnticipationEffect = true;
			MonoSingleton<ReelsManager>.Instance.reelFX.Play<ReelFX.ReelFXTypeReelBorderRacer>(reelNumber);
		}
	}
	
	public bool isStagger()
	{
		return MonoSingleton<ReelsManager>.Instance.spinStyle == ReelsManager.SpinStyle.Staggered;
	}
	
	bool isLastReel()
	{
		return (reelNumber == slotsEngine.machine.numberOfReels - 1);
	}
	
	/// <summary>
	/// Appended to every blur sprite name; CreateMotionBlurSymbol clears it when reel 0's config
	/// disables motion blur, and later refreshes keep the cleared value.
	/// </summary>
	string blurSuffix = " BLUR";
	/// <summary>
	/// The background array exists only when a background tile prefab is set.
	/// </summary>
	public void CreateMotionBlurSymbols()
	{
		motionBlurSymbolSprites = new UISprite[reelDisplayConfig.motionBlurSymbolsCount];
		
		if(MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.backgroundTilePrefab != null)
		{
			motionBlurBGSprites = new UISprite[reelDisplayConfig.motionBlurSymbolsCount];
		}
		
		// With 12 blur symbols each sits 30 degrees from the next.
		stopAngleIncrement = 360f / reelDisplayConfig.motionBlurSymbolsCount;

		for(int i = 0; i < reelDisplayConfig.motionBlurSymbolsCount; ++i)
		{
			CreateMotionBlurSymbol(i, slotsEngine.machine.GetSymbol(reelNumber, i));
		}
	}
	
	/// <summary>
	/// Renames the existing sprites for the current machine symbols and recolours backgrounds when
	/// both the prefab and colour set exist.
	/// </summary>
	public void RefreshMotionBlurSymbols()
	{
		for(int i = 0; i < motionBlurSymbolSprites.Length; ++i)
		{
			string symbolName = slotsEngine.machine.GetSymbol(reelNumber, i);
			motionBlurSymbolSprites[i].spriteName = symbolName + blurSuffix;
			if(MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.backgroundTilePrefab && symbolColorSet)
			{
				motionBlurBGSprites[i].color = symbolColorSet.GetColor(symbolName);
			}
		}
		
	}
	
	/// <summary>
	/// Destroys each entry of both arrays; the arrays themselves are kept.
	/// </summary>
	public void DestroyMotionBlurSymbols()
	{
		if(motionBlurSymbolSprites != null)
		{
			foreach(UISprite sprite in motionBlurSymbolSprites)
			{
				NGUITools.Destroy(sprite);
			}
		}
		if(motionBlurBGSprites != null)
		{
			foreach(UISprite bgSprite in motionBlurBGSprites)
			{
				NGUITools.Destroy(bgSprite);
			}
		}
	}
	
	/// <summary>
	/// Replaces the blur sprite at one stop.
	/// </summary>
	public void CreateMotionBlurSymbol(int stopNumber, string newSymbol)
	{
		int i = stopNumber;
		
		if(motionBlurSymbolSprites[i])
		{
			NGUITools.Destroy(motionBlurSymbolSprites[i]);
		}
		
		// make new motion blur symbol
		GameObject motionBlurItem = NGUITools.AddChild(motionBlurRoot.gameObject, MonoSingleton<ReelsManager>.Instance.motionBlurSymbolPrefab.gameObject);
		// Rotating by -increment*index about x, then moving along local -z by the radius, puts the
		// sprite on the ring's surface: with 12 stops, index 3 sits at -90 degrees.
		motionBlurItem.transform.localRotation = Quaternion.Euler(-(stopAngleIncrement * i), 0f, 0f);
		motionBlurItem.transform.Translate(0, 0, -reelDisplayConfig.motionBlurRadius);
		motionBlurItem.name = "s" + i;
		
		motionBlurSymbolSprites[i] = motionBlurItem.GetComponent<UISprite>();
		
		if(!motionBlurSymbolSprites[i])
		{
			Debug.LogError("Error - could not get UI sprite on motion blur " + motionBlurItem.name + ". Reel: " + gameObject.name);
		}
		else
		{
			if(!MonoSingleton<ReelsManager>.Instance.reels[0].reelDisplayConfig.useMotionBlur)
			{
				blurSuffix = string.Empty;
			}
			motionBlurSymbolSprites[i].spriteName = newSymbol + blurSuffix;
			motionBlurSymbolSprites[i].MakePixelPerfect();
			// Background sprites use depth two lower, drawing them behind the symbol at the same
			// stop.
			motionBlurSymbolSprites[i].depth = stopNumber;

			if(reelDisplayConfig.useMotionBlur){ 										// smoke and mirrors for the fake blur
				// Shrinks width and depth to 0.77 of scale, capped at motionBlurMaxWidth, and
				// stretches height by motionBlurStretch to suggest blur.
				motionBlurSymbolSprites[i].transform.localScale = new Vector3(Mathf.Min(motionBlurSymbolSprites[i].transform.localScale.x * 0.77f * reelDisplayConfig.motionBlurScale, reelDisplayConfig.motionBlurMaxWidth), 
			                                            	  					   	  motionBlurSymbolSprites[i].transform.localScale.y * reelDisplayConfig.motionBlurStretch * reelDisplayConfig.motionBlurScale, 
			                                            	  					   	  motionBlurSymbolSprites[i].transform.localScale.z * 0.77f * reelDisplayConfig.motionBlurScale);
			}
		}
		
		
		if(MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.backgroundTilePrefab)
		{
			
			GameObject bgMotionBlurItem = NGUITools.AddChild(motionBlurRoot.gameObject, MonoSingleton<ReelsManager>.Instance.motionBlurSymbolPrefab.gameObject);
			bgMotionBlurItem.transform.localRotation = Quaternion.Euler(-(stopAngleIncrement * i), 0f, 0f);
			bgMotionBlurItem.transform.Translate(0, 0, -reelDisplayConfig.motionBlurRadius);
			bgMotionBlurItem.name = "sB" + i;
			
			motionBlurBGSprites[i] = bgMotionBlurItem.GetComponent<UISprite>();
			if(!motionBlurBGSprites[i])
			{
				Debug.Log("Warning - cound not get UI sprite background on motion blur " + bgMotionBlurItem.name + ". Reel " + gameObject.name);
			}
			else
			{
				motionBlurBGSprites[i].spriteName = "Background_Tile BLUR";
				motionBlurBGSprites[i].MakePixelPerfect();
				motionBlurBGSprites[i].depth = stopNumber - 2;

				// Background tiles are always scaled by 0.77 on every axis, with no stretch.
				motionBlurBGSprites[i].transform.localScale = new Vector3(Mathf.Min(motionBlurBGSprites[i].transform.localScale.x * 0.77f * reelDisplayConfig.motionBlurScale, reelDisplayConfig.motionBlurMaxWidth), 
															                   motionBlurBGSprites[i].transform.localScale.y * 0.77f * reelDisplayConfig.motionBlurScale, 
															                   motionBlurBGSprites[i].transform.localScale.z * 0.77f * reelDisplayConfig.motionBlurScale);
				
				if(symbolColorSet)	// symbolColorset can be found in the GUI scene
				{
					motionBlurBGSprites[i].color = symbolColorSet.GetColor(newSymbol);
				}
			}
		}
	}
	

	
	float GetWinBoxRowHeight()
	{
		return winBoxRowHeight;
	}
	

	
	public void SetPeripherierySymbolsVisible(bool state = true)
	{
		foreach(Reel2DSymbolsStrip symbolStrip in reel2DSymbolStrips)
		{
			symbolStrip.SetPeripherierySymbolsVisible(state);
		}
	}
	
	/// <summary>
	/// Reads from the back strip, adding one to skip the top off-screen symbol.
	/// </summary>
	public Vector3 GetSymbolPosition(int row)
	{
		return reel2DSymbolStrips[currentBackBufferIndex].GetSymbolByIndex(row+1).transform.position;
	}

	/// <summary>
	/// Reads from the front strip with the same row offset.
	/// </summary>
	public ReelSymbol GetSymbolObject(int row)
	{
		return GetSymbolStrip(true).GetSymbolByIndex(row+1);
	}
	
	/// <summary>
	/// Builds a rect of reel width and height centred on the reel and returns the point for the
	/// side: right-hand sides use xMax, Top and Bottom the centre x, the rest xMin; y follows the
	/// same pattern. Center returns the reel's position.
	/// </summary>
	public Vector3 GetAnchorPoint(UIAnchor.Side side)
	{
		Vector3 location = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		
			float width = GetReelWidth();
			float height = GetReelHeight();
			
			Rect rectangle = new Rect(transform.position.x - width/2, transform.position.y - height/2,width,height);
	       
	        if (side != UIAnchor.Side.Center) 
			{
		        if (side == UIAnchor.Side.Right || side == UIAnchor.Side.TopRight || side == UIAnchor.Side.BottomRight)
				{
					location.x = rectangle.xMax;
				}
				else if (side == UIAnchor.Side.Top || side == UIAnchor.Side.Center || side == UIAnchor.Side.Bottom)
				{
					location.x = transform.position.x;
				}
				else 
				{
					location.x = rectangle.xMin;
				}
				
		        if (side == UIAnchor.Side.TopRight || side == UIAnchor.Side.Top || side == UIAnchor.Side.TopLeft)
				{
					location.y = rectangle.yMax;
				}
				else if (side == UIAnchor.Side.Left || side == UIAnchor.Side.Center || side == UIAnchor.Side.Right)
				{
					location.y = transform.position.y;
				}
				else
				{
					location.y = rectangle.yMin;
				}
			}
	 
		return location;
	}


	/// <summary>
	/// baseSymbolResolution 256 with symbolScale 1 gives 256, or 384 on BlazingSevens, then times
	/// the front strip's world x scale.
	/// </summary>
	public float GetReelWidth()
	{
		// The base symbol resolution assumes a 1x1 aspect ratio, unless the aspect ratio is adjusted
		float reelWidth = MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.baseSymbolResolution * MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolScale;
		
		if(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.type == SlotMachine.MachineType.BlazingSevens)
			reelWidth *= 1.5f;

		return reelWidth * GetSymbolStrip().symbolsRoot.transform.lossyScale.x;
	}

	/// <summary>
	/// baseSymbolResolution 256, scale 1, aspect 1 and 3 rows gives 768 before the world y scale.
	/// </summary>
	public float GetReelHeight(bool includePeripherierySymbols = false)
	{
		// The base symbol resolution assumes a 1x1 aspect ratio
		float reelHeight = MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.baseSymbolResolution * MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolScale;

		if (!Mathf.Approximately(MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolAspectRatio, 1))
		{
			reelHeight *= MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolAspectRatio;
		}

		return reelHeight * MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfRows * GetSymbolStrip().symbolsRoot.transform.lossyScale.y;
	}
	
	private int GetCachedGoKitIndexForSpinDirection()
	{
		// Positive direction maps to index 0 of the cached configs, any other value to index 1.
		return (spinDirection > 0)? 0: 1;
	}
	
	/// <summary>
	/// For both strips, moves the symbolsRoot, the symbol at row+1 and its hitbox onto the strip's
	/// layer, then enables the hitbox to send ShowAtlantisAdventureMode to GameControlUI.
	/// </summary>
	public void createAtlantisBonusButton(int row){
		Debug.Log("CREATE SCATTER BUTTON AT: "+row);
		foreach(Reel2DSymbolsStrip strip in this.reel2DSymbolStrips) 
		{
			int newLayer=strip.gameObject.layer;
			strip.symbolsRoot.gameObject.layer=newLayer;
			strip.getSymbols()[row+1].gameObject.layer=newLayer;
			strip.getSymbols()[row+1].hitboxSprite.gameObject.layer=newLayer;
			strip.getSymbols()[row+1].activateHitbox(true);
			strip.getSymbols()[row+1].setupHitBoxButtonMessage(MonoSingleton<GameControlUI>.Instance.gameObject,"ShowAtlantisAdventureMode");
		}
	}
	
	public void disableHitboxes(){
		foreach(Reel2DSymbolsStrip strip in this.reel2DSymbolStrips){
			foreach(ReelSymbol sym in strip.getSymbols()){
				sym.activateHitbox(false);
			}
		}
	}
	
	/// <summary>
	/// Debug overlay at the reel's screen position, coloured by state with a bar longer for later
	/// states, showing rotationStep and the back buffer index.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = MonoSingleton<ReelsManager>.Instance.debugUI;
		
		if(MonoSingleton<ReelsManager>.Instance.debugReelDisplay == true)
		{
			Vector2 boxSize = new Vector2(100, 140);
			Vector3 boxPosition = MonoSingleton<ReelsManager>.Instance.reelsCamera.WorldToScreenPoint(transform.position);
			string stateVisualizer = string.Empty;
			switch(currentReelState)
			{
				case ReelState.idle:
					GUI.color = new Color(0.85f, 0.85f, 1f);
					stateVisualizer = "██" + "\n";
					break;
				case ReelState.spinning:
					GUI.color = new Color(0.15f, 1f, 0.15f);
					stateVisualizer = "████" + "\n";
					break;
				case ReelState.stopping:
					GUI.color = new Color(1f, 0.15f, 0.15f);
					stateVisualizer = "████████"  + "\n";
					break;
			}
			GUI.Box(new Rect(boxPosition.x - boxSize.x/2, boxPosition.y - boxSize.y/3, boxSize.x, boxSize.y), 
		        "-" + currentReelState + "-" + "\n" +
				stateVisualizer + "\n" +
				":" + rotationStep + ":" + "\n" +
				"reelStrip" + "\n" +
				 "buffIndex : " + currentBackBufferIndex);
		}
	}
}
