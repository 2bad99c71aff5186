using UnityEngine;

/// <summary>
/// An abstract definition to the generic bones of the windowing system. How many windows are open/queued, and handler functions.
/// </summary>
public abstract class AbstractWindowsManager : MonoBehaviour
{
    public static AbstractWindowsManager mInstance;
    /// <summary>
    /// Returns the first concrete manager found in the scene, cached once found.
    /// </summary>
    public static AbstractWindowsManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (AbstractWindowsManager)FindObjectOfType(typeof(AbstractWindowsManager));
            }
            return mInstance;
        }
    }

    //Abstract methods
    public abstract string DebugGetCurrentWindowName();
    public abstract int DebugGetActiveWindowsCount();
    public abstract int DebugGetQueuedWindowsCount();
    public abstract string DebugGetQueuedWindowsList();

    /// <summary>
    /// The queue operations do nothing by default, so subclasses override the ones they support.
    /// </summary>
    public virtual void AddToQueue(GameObject window)
    {

    }

    public virtual void AddToQueue(GameObject window, int priority)
    {

    }

    public virtual void RemoveFromQueue(GameObject window)
    {

    }

    public virtual void ClearQueueAndDisableCurrentWindow()
    {

    }
}
