using UnityEngine;

/// <summary>
/// Opens the level-up map that MapRoot spawned (mapManager): to look around (OpenMap, from a
/// MapOpener) or after a level-up to walk the character to the new level (QueueShowMap, shown as
/// soon as the map has been spawned). MapManager calls OnFinshedCloseMap once it has closed.
/// </summary>
public class MapHandler : MonoSingleton<MapHandler>
{
	public MapManager mapManager;

	private bool showQueued = false;

	private void Update()
	{
		if (showQueued && mapManager != null)
		{
			showQueued = false;
			ShowMap(true);
		}
	}

	public void QueueShowMap()
	{
		showQueued = true;
	}

	public void OpenMap()
	{
		ShowMap(false);
	}

	/// <summary>
	/// Hides the map and its reward window until the next opening; a map opened for a level-up then
	/// shows the level-up window that it held back.
	/// </summary>
	public void OnFinshedCloseMap()
	{
		mapManager.levelUpWindow.SetActive(false);
		mapManager.gameObject.SetActive(false);
		if (mapManager.moveChar)
		{
			MonoSingleton<GameControlUI>.Instance.ShowLevelUpWindow();
		}
	}

	private void ShowMap(bool levelUp)
	{
		// MapManager reads moveChar when it is enabled. Only the root is switched, so the map's
		// pages and windows keep their own states.
		mapManager.moveChar = levelUp;
		mapManager.gameObject.SetActive(true);
		mapManager.MapManagerTurnOn();
	}
}
