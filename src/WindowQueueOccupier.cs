using UnityEngine;

/// <summary>
/// Does nothing itself - simply a transperent object that can placed in the WindowQueue.
/// Its existence signifies that another window is to become the top of the queue when it itself appears,
/// so that a window you do not want to end up at the top of the queue can do so without getting taken off the queue by WindowQueue.MoveExternalObjectToTopOfStack().
/// The proxy represents the other object from WindowQueue's perspective - the other window must notify WindowQueue.RemoveExternalObject() when it shuts.
/// </summary>
public class WindowQueueOccupier : MonoBehaviour
{
    private GameObject myProxy;

    /// <summary>
    /// Stores the window this occupier stands in for, then shows the occupier so it can take a
    /// place in the queue.
    /// </summary>
    public void SetProxyAndEnable(GameObject objectToProxy)
    {
        myProxy = objectToProxy;
        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>
    /// The occupier turns itself off once its proxy is destroyed or inactive, so it only stays in
    /// the queue while the other window is showing.
    /// </summary>
    void Update()
    {
        if (myProxy == null || !myProxy.activeInHierarchy)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
