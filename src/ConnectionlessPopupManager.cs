using UnityEngine;

/// <summary>
/// Holds the popups that need no server: its view "Connectionless" (in Resources) carries them
/// as children, and is instantiated when the scene has none and kept across scene loads.
/// Windows are shown through the OtherWindowsManager queue.
/// </summary>
public class ConnectionlessPopupManager : PersistentGameObject
{
	private const string VIEW = "Connectionless";
	private static ConnectionlessPopupManager instance;

	public static ConnectionlessPopupManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<ConnectionlessPopupManager>();
			}
			if (instance == null)
			{
				GameObject view = (GameObject)Instantiate(Resources.Load(VIEW));
				instance = view.GetComponent<ConnectionlessPopupManager>();
			}
			return instance;
		}
	}

	/// <summary>The window of the type, shown or not; null when the view has none.</summary>
	public static T GetWindow<T>() where T : Component
	{
		T[] windows = Instance.GetComponentsInChildren<T>(true);
		return windows.Length > 0 ? windows[0] : null;
	}

	/// <summary>
	/// Queues the window of the type at the windowIndex place. With maintainSingleInstance a
	/// window already open or queued is not queued again.
	/// </summary>
	public static void EnableWindow<T>(int windowIndex, bool maintainSingleInstance = false) where T : Component
	{
		T window = GetWindow<T>();
		if (window == null)
		{
			Debug.LogWarning("ConnectionlessPopupManager: no window " + typeof(T).Name);
			return;
		}
		if (maintainSingleInstance && OtherWindowsManager.Instance.IsShowingOrQueued(window.gameObject))
		{
			return;
		}
		OtherWindowsManager.Instance.ShowWindow(window.gameObject, windowIndex);
	}
}
