using UnityEngine;
using System.Collections;

// Componentizing ends up being kind of tricky, but this is my first go at a few different things.
public class LightEffects : BaseLightEffects 
{
	public GameObject[]		lights;
	private float 			idleTimer = 0.0f;
	private bool			idleAnimChange = false;
	private bool 			forceStopIdle = false;
    
    public float flickerSequenceDelay   = 0.1f;
    public float evenLightDuration      = 0.2f;
    public float oddLightDuration       = 0.2f;
    public float fillDelay              = 0.2f;

	public float idleStateDuration1      = 3.0f;
	public float idleStateDuration2      = 3.0f;

    public float spinStateDuration       = 3.0f;

	// --------------------- PUBLIC MERTHODS SHOULD BE PLACE IN BASE COMPONENT --------------

	public override void PlayIdleAnimations()
	{
		StartCoroutine(IdleCountDownLoop(0));
	}

	public override void PlaySpinAnimation()
	{
		StartCoroutine(SpinCountDownLoop());
	}

	/// <summary>
	/// Cancels every invoke and coroutine on this component, then turns all lights off.
	/// </summary>
	public override void ForceStopAllAnimations()
	{
		CancelInvoke();
		StopAllCoroutines();

		SetAllLights(false);
	}

	public override void ChangeState(STATE state)
	{
		ForceStopAllAnimations();

		switch(state)
		{
			case STATE.IDLE:
				PlayIdleAnimations();
				break;
			case STATE.ACTION:
				PlaySpinAnimation();
				break;
			case STATE.REWARD:
				break;
		}
	}

	private void AffectLight(int lightIndex, bool isActive)
	{
		NGUITools.SetActive( lights[lightIndex], isActive );
	}

	private void SetAllLights(bool isActive)
	{
		for(int i  = 0; i < lights.Length; i++)
		{
			AffectLight(i, isActive);
		}
	}

	// Perform a chaser sequence, this will do ONE PASS flicker to each light CW
	private void PlayLightFlickerSequenceCW()
	{
		StartCoroutine(FlickerSequence(lights.Length - 1, true));
	}

	// Performa a chaser sequence, this will do ONE PASS flicker to each light CCW
	private void PlayLightFlickerSequenceCWW()
	{
        StartCoroutine(FlickerSequence(0, false));
	}

	// Toggle "1", "3", "5", "7", ... on and off
	private void PlayOddLights()
    {
		for(int i = 1; i < lights.Length; i+=2)
		{
			StartCoroutine(AutoToggleLight(i, oddLightDuration));
		}
	}

	// Toggle "0", "2", "4", "6", ... on and off
	private void PlayEvenLights()
	{
		for(int i = 0; i < lights.Length; i+=2)
		{
			StartCoroutine(AutoToggleLight(i, evenLightDuration));
		}
	}

	private void PlayFillInOut(bool clockWise)
	{
		StartCoroutine(FillInOut(clockWise));
	}

	// Force fill one direction
	private void PlayFillInOutCW()
	{
		PlayFillInOut(true);
	}

    // Force fill other direction
	private void PlayFillInOutCCW()
	{
		PlayFillInOut(false);
	}

	// ------------------------------ IDLE STATES ---------------------

	public override void Idle1()
	{		
		if(!gameObject.activeInHierarchy)
        {
			return;
        }

		// Even lights start right away each cycle; odd lights are offset by evenLightDuration so
		// the two sets alternate.
		InvokeRepeating("PlayEvenLights", evenLightDuration*2, evenLightDuration*2);
		InvokeRepeating("PlayOddLights", oddLightDuration*2+evenLightDuration, oddLightDuration*2);	
	}

	private void Idle2()
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		
		InvokeRepeating("PlayLightFlickerSequenceCW", flickerSequenceDelay * 7, flickerSequenceDelay * 7);
	}

	// ------------------------------ SPIN STATES ---------------------
	
	private void SpinAnimation()
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		// The repeat interval is twice the length of one fill pass, giving the fill-on then
		// fill-off cycle time before the next starts.
		InvokeRepeating("PlayFillInOutCCW",0,fillDelay * lights.Length * 2); // Run just a bit slower
	}

    // ------------------------------ SPIN STATE EXTENDED (just nest these) ----------------------
	private IEnumerator Fill(int index, bool isActive, bool clockWise)
	{
        // Recursion ends once the index leaves the array in the chosen direction.
        if(clockWise && index < 0)
        {
			yield break;
        }
        else if(!clockWise && index >= lights.Length)
        {
			yield break;
        }
		
		AffectLight(index, isActive);
		
		yield return new WaitForSeconds(fillDelay);
		
		yield return StartCoroutine(Fill((!clockWise) ? index + 1 : index - 1, isActive, clockWise));
	}

	private IEnumerator FillInOut(bool clockWise)
	{
		StartCoroutine(Fill( (!clockWise) ? 0 : lights.Length - 1, true, clockWise));
		
		// The off pass begins six delays after a full on pass would have finished.
		yield return new WaitForSeconds(fillDelay * (lights.Length + 6)); // Wait a few extra frames before shut off

		StartCoroutine(Fill ( (!clockWise) ? 0 : lights.Length - 1, false, clockWise));
	}

	private IEnumerator FlickerSequence(int index, bool clockWise)
	{
        if(clockWise && index < 0)
        {
			yield break;
        }
        else if(!clockWise && index >= lights.Length)
        {
			yield break;
        }

		AffectLight(index, true);

		yield return new WaitForSeconds(flickerSequenceDelay);

		AffectLight(index, false);
		
		yield return StartCoroutine(FlickerSequence((!clockWise) ? index + 1 : index - 1, clockWise));
	}

	// Toggle a single light on-off
	private IEnumerator AutoToggleLight(int lightIndex, float duration)
	{
		AffectLight(lightIndex, true);
		yield return new WaitForSeconds(duration);
		AffectLight(lightIndex, false);
	}

	// Let it cycle 1,2,1,2... until the timer has finished.	
	private IEnumerator IdleCountDownLoop(float duration)
	{
		yield return new WaitForSeconds(duration);

		CancelInvoke();
		
		if(idleAnimChange)
		{
			// Lets the last flicker pass run to the end before the even/odd pattern begins.
			yield return new WaitForSeconds(flickerSequenceDelay * lights.Length);
			idleAnimChange = false;
			Idle1();
		}
		else
		{
			idleAnimChange = true;
			Idle2();
		}
			
			StartCoroutine(IdleCountDownLoop(idleAnimChange ? idleStateDuration2 : idleStateDuration1));
	}

    // Our action state will do two passes on the buttons b/c 2 SpinAnimationextended states are stuck together
	private IEnumerator SpinCountDownLoop()
	{
		// Runs the fill animation for spinStateDuration seconds, then cancels it and leaves the
		// lights as they are.
		SpinAnimation();
		yield return new WaitForSeconds(spinStateDuration);
		CancelInvoke();
	}
}
