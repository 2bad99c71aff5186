using UnityEngine;

/// <summary>
/// Opened when a minigame is won: it starts the minigame (GameControlUI.OnMiniGameWasTriggered)
/// and closes itself once the minigame has completed.
/// </summary>
public class WaitForMiniGameComplete : MonoBehaviour
{
	void OnEnable()
	{
		MonoSingleton<GameControlUI>.Instance.OnMiniGameWasTriggered();
	}

	void Update()
	{
		if (!Game.playing_miniGame)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
}
