/*
 * Loads the debug panel prefab as a child of this object on company devices, after a delay of 2 s
 * measured in scaled game time. A static deadline lets LoadInstantly end the wait early from
 * anywhere. A static dontShow flag makes every later instantiator destroy itself at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugTweakPanelInstantiator : MonoBehaviour
{
	static float loadAtTime = 0;

	static bool dontShow = false;
    // Use this for initialization
	
	void Start ()
	{
		// Resetting the static deadline here keeps a value from an earlier instantiator from
		// affecting this one.
		loadAtTime = 0;
		if (!AllowedDevices.CompanyDevice () || dontShow) {
			Destroy (gameObject);
			return;
		}
		StartCoroutine (Load (2.0f));
	}

	IEnumerator Load (float delayTime)
	{
		// The deadline is re-read every frame, so LoadInstantly's zero ends the wait on the next
		// frame. A call made before this line runs is overwritten by it.
		loadAtTime = Time.time + delayTime;
		while (Time.time < loadAtTime){
			yield return null;
		}
		LoadTimer.Instance.StartTimer ("DebugTweakPanel (company device)", true);
		ResourceRequest request = Resources.LoadAsync ("prefabs/DebugTweakPanel", typeof(GameObject));
		yield return request;
		GameObject tweakPanelPrefab = null;
		
		// A missing prefab is logged and the coroutine ends without adding anything.
		if (request.asset == null) {
			Debug.Log ("prefabs/DebugTweakPanel could not be loaded");
			yield break;
		}
		tweakPanelPrefab = (GameObject)request.asset;
		GameObject go = NGUITools.AddChild (gameObject, tweakPanelPrefab);
		LoadTimer.Instance.StopTimer ("DebugTweakPanel (company device)");
	}
	
	public static void LoadInstantly ()
	{
		loadAtTime = 0;
	}
	
	public void DontShow (bool state)
	{
		// Because the flag is static, it also applies to instantiators created later.
		dontShow = state;
		if (state) {
			transform.DestroyChildren ();
		}
	}
}
