/*
 * Asks the tutorial manager to show its queued hint whenever this window is enabled, and hides the
 * window on "OnTutorialComplete".
 */
using UnityEngine;

public class TutorialWindowHandle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver (this, "OnTutorialComplete");
	}

	void OnEnable() {
		MonoSingleton<UITutorialManager>.Instance.ShowQueued();
	}

	void OnTutorialComplete() {
		NGUITools.SetActive(gameObject, false);
	}
}
