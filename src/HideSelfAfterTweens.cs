/*
 * Deactivates a target object, or this object when none is set, after the longest child UITweener
 * duration has passed since it was enabled, giving those tweens time to play.
 */
using UnityEngine;

/// <summary>
/// Add this script to the gameObject and you're done!
/// </summary>
public class HideSelfAfterTweens : MonoBehaviour
{
	[SerializeField][Tooltip("If null, this is gameObject")]
	private GameObject objectToDisable;
	[HideInInspector]
	public float duration = 1.0f;
	
	public void Awake()
	{
		var all_tweens = transform.GetComponentsInChildren<UITweener>();
		for(int i = 0; i < all_tweens.Length; ++i)
			if(all_tweens[i].duration > duration)
				duration = all_tweens[i].duration;
		
		if(null == objectToDisable)
			objectToDisable = gameObject;
	}
	
	public void OnEnable()
	{
		// Cancelling first stops repeated enables from queuing several pending hides.
		CancelInvoke();
		Invoke("HideSelf", duration);
	}
	
	void HideSelf()
	{
		NGUITools.SetActive(objectToDisable, false);
	}

    public void close() 
    {
        NGUITools.SetActive(objectToDisable, false);
    }
}
