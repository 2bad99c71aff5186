/*
 * Plays named clips on the object's Animation component to serve each BaseLightEffects request.
 * Every play goes through animationPlay, which records the clip name so checkAnimPlay can sample
 * that clip's time and restart the object when playback stalls.
 */
using UnityEngine;

public class LightEffectsAnim : BaseLightEffects
{
	private float	lastAnimTime = -1f;
	private string	lastPlayedClipName = "none";

	void Awake()
	{
		// The stall check runs whenever the added FrameSkipper fires updateLogic.
		gameObject.AddComponent<FrameSkipper>().updateLogic += checkAnimPlay;
	}

	// Restart the object if the current clip is stuck
	private void checkAnimPlay()
	{
		// Stuck means still playing but at the same time as the previous sample, e.g. 1.2 then 1.2
		// again.
		if(animation.isPlaying && animation[lastPlayedClipName].time == lastAnimTime)
		{
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}

		// Sampled on every call, so a stall is seen only on the second of two matching calls.
		lastAnimTime = animation[lastPlayedClipName].time;
	}

	void Start()
	{
		playIdle();
	}

	public override void PlayIdleAnimations()
	{
		playIdle();
	}

	public override void PlaySpinAnimation()
	{
		playTravelingEveryFiveLightClockwise();
	}

	public override void ForceStopAllAnimations()
	{
		playAllOff();
	}

	public override void ChangeState(STATE state)
	{
		ForceStopAllAnimations();

		switch(state)
		{
			case STATE.IDLE:
				playIdle();
				break;
			case STATE.ACTION:
				playTravelingEveryFiveLightClockwise();
				break;
			case STATE.REWARD:
				break;
		}
	}

	public override void Idle1()
	{
		playIdle();
	}

	private void playIdle()
	{
		animationPlay("idle");
	}

	private void playClockWiseSpin()
	{
		animationPlay("clockWise");
	}

	private void playCounterClockWiseSpin()
	{
		animationPlay("counterClockWise");
	}

	private void playAllOn()
	{
		animationPlay("allOn");
	}

	private void playAllOff()
	{
		animationPlay("allOff");
	}

	private void playTravelingWormLightClockwise()
	{
		// Speed stays on the clip's state, so each variant sets it explicitly: 1 plays forward, -1
		// in reverse.
		SetClipSpeed("travelingWorm", 1f);
		animationPlay("travelingWorm");
	}

	private void playTravelingWormLightCounterClockwise()
	{
		SetClipSpeed("travelingWorm", -1f);
		animationPlay("travelingWorm");
	}

	private void playTravelingEveryFiveLightClockwise()
	{
		SetClipSpeed("travelingEveryFive", 1f);
		animationPlay("travelingEveryFive");
	}

	private void playTravelingEveryFiveLightCounterClockwise()
	{
		SetClipSpeed("travelingEveryFive", -1f);
		animationPlay("travelingEveryFive");
	}

	// Sets the playback speed of the first clip with the given name
	private void SetClipSpeed(string clipName, float speed)
	{
		foreach(AnimationState state in animation)
		{
			if(state.name == clipName)
			{
				state.speed = speed;
				break;
			}
		}
	}

	private void animationPlay(string name)
	{
		lastPlayedClipName = name;
		animation.Play(name);
	}
}
