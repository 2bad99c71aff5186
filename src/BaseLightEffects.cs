using UnityEngine;

// Base subclass implimentations should define the actual methods to have our manager players these effects
public abstract class BaseLightEffects : MonoBehaviour
{
	public enum STATE
	{
		IDLE,
		ACTION,
		REWARD,
		KILL
	}
	
	public abstract void PlayIdleAnimations();
	public abstract void PlaySpinAnimation();
	public abstract void ForceStopAllAnimations();
	public abstract void ChangeState(STATE state);
	public abstract void Idle1();
}
