/*
 * Keeps at most one window active (current) and a list of waiting windows sorted by priority.
 * ShowWindow inserts in order and opens the head only when nothing is open. Update checks every
 * frame, so a window that is deactivated or destroyed frees the slot, and ShowNext activates the
 * next window that still exists. Instance first searches the scene, then falls back to the
 * component on ConnectionlessPopupManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window queue: one window is open at a time; the others wait in the order of their
/// priority (lower first, then first come). When the open window is closed (inactive or
/// destroyed) the next one opens. Lives on the Connectionless view.
/// </summary>
public class OtherWindowsManager : AbstractWindowsManager
{
	public class WindowAttributes
	{
		public const int DefaultPriorityIndex = 128;

		public GameObject window;
		public int priority;
	}

	private static OtherWindowsManager instance;
	private WindowAttributes current;
	private readonly List<WindowAttributes> queue = new List<WindowAttributes>();

	public static new OtherWindowsManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Unity's == treats a destroyed object as null, so a destroyed instance is looked
				// up again here.
				instance = FindObjectOfType<OtherWindowsManager>();
			}
			if (instance == null)
			{
				instance = ConnectionlessPopupManager.Instance.GetComponent<OtherWindowsManager>();
			}
			return instance;
		}
	}

	public void ShowWindow(GameObject window, int priority = WindowAttributes.DefaultPriorityIndex)
	{
		// A new window goes before the first entry with a strictly greater priority. With
		// priorities [10, 128, 128, 200], another 128 gets index 3, after the existing 128s. When
		// none is greater, -1 appends it.
		int place = queue.FindIndex(w => w.priority > priority);
		queue.Insert(place < 0 ? queue.Count : place, new WindowAttributes { window = window, priority = priority });
		// When a window is already open, the new one just waits for Update to free the slot.
		if (current == null)
		{
			ShowNext();
		}
	}

	public bool IsShowingOrQueued(GameObject window)
	{
		return (current != null && current.window == window) || queue.Exists(w => w.window == window);
	}

	public override void AddToQueue(GameObject window)
	{
		ShowWindow(window);
	}

	public override void AddToQueue(GameObject window, int priority)
	{
		ShowWindow(window, priority);
	}

	public override void RemoveFromQueue(GameObject window)
	{
		queue.RemoveAll(w => w.window == window);
		if (current != null && current.window == window)
		{
			current = null;
			ShowNext();
		}
	}

	public override void ClearQueueAndDisableCurrentWindow()
	{
		queue.Clear();
		if (current != null && current.window != null)
		{
			// Queued windows were never activated, so only the open one needs switching off.
			NGUITools.SetActive(current.window, false);
		}
		current = null;
	}

	public override string DebugGetCurrentWindowName()
	{
		return current == null ? string.Empty : current.window.name;
	}

	public override int DebugGetActiveWindowsCount()
	{
		return current == null ? 0 : 1;
	}

	public override int DebugGetQueuedWindowsCount()
	{
		return queue.Count;
	}

	public override string DebugGetQueuedWindowsList()
	{
		return string.Join(", ", queue.ConvertAll(w => w.window == null ? "(destroyed)" : w.window.name).ToArray());
	}

	void Update()
	{
		// Closing a window is how callers advance the queue; no explicit "done" call is needed.
		if (current != null && (current.window == null || !current.window.activeInHierarchy))
		{
			current = null;
			ShowNext();
		}
	}

	private void ShowNext()
	{
		// Entries whose window was destroyed while waiting are dropped. The loop ends once one
		// window opens or the list is empty.
		while (current == null && queue.Count > 0)
		{
			WindowAttributes next = queue[0];
			queue.RemoveAt(0);
			if (next.window != null)
			{
				current = next;
				NGUITools.SetActive(next.window, true);
			}
		}
	}
}
