/*
 * Re-enables the button collider on each enable. CloseAnimation disables it, reverses every alpha
 * tween and then deactivates the bar.
 */
using UnityEngine;

public class FreeSpinStartBar : MonoBehaviour
{
	public UILabel spinsStartLabel;
	
	public Collider buttonCollider;
	
	public TweenAlpha[] tweenAlphas = new TweenAlpha[0];
	
	private void OnEnable()
	{
		buttonCollider.enabled = true;
	}
	
	public void CloseAnimation()
	{
		buttonCollider.enabled = false;
		if (tweenAlphas.Length > 0)
		{
			for (int i = 0; i < tweenAlphas.Length; i++)
			{
				tweenAlphas[i].Play(false);
			}
			
			// Only the first tween's timing counts, plus 0.05 s: a delay of 0.2 and a duration of
			// 0.5 deactivate the bar after 0.75 s. With no tweens, the bar stays active.
			Invoke("ShutOff", tweenAlphas[0].delay + tweenAlphas[0].duration + 0.05f);
		}
	}
	
	private void ShutOff()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
