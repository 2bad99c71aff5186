using UnityEngine;

/// <summary>
/// Queues the power spin choice (GameControlUI's powerUpActivate) as a window.
/// </summary>
public class PowerupSelectionHandle : MonoSingleton<PowerupSelectionHandle>
{
	public void QueueWindow()
	{
		OtherWindowsManager.Instance.ShowWindow(MonoSingleton<GameControlUI>.Instance.powerUpActivate.gameObject);
	}
}
