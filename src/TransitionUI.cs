using UnityEngine;

/// <summary>
/// The screen shown over everything while a machine loads: it comes up when a level is about to
/// load ("OnLevelLoadingSoon") and goes when the level has loaded. It stays across level loads.
/// </summary>
public class TransitionUI : MonoBehaviour
{
	public GameObject transitionScreen;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelLoadingSoon");
	}

	void OnDestroy()
	{
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnLevelLoadingSoon");
	}

	void OnLevelLoadingSoon()
	{
		NGUITools.SetActive(transitionScreen, true);
	}

	void OnLevelWasLoaded(int level)
	{
		NGUITools.SetActive(transitionScreen, false);
	}
}
