/*
 * Keeps one copy of each store window, keyed by window name. Each copy is instantiated under
 * externalWindowsParent and moved to this object's layer.
 */
using System.Collections.Generic;
using UnityEngine;


public class ExternalStoreWindowControl : MonoBehaviour
{
	[SerializeField] private GameObject externalWindowsParent;
    
    private Dictionary<string, GameObject> windowDuplicates = new Dictionary<string, GameObject>();    
    
    public GameObject GetDuplicateWindow(GameObject window)
    {
        string windowName = window.name;
        // Copies are looked up by the source's name, so two different windows that share a name
        // get the same copy.
        if (windowDuplicates.ContainsKey(windowName)) {
            return windowDuplicates[windowName];
        } else if (windowDuplicates.ContainsValue(window)) {
            Debug.LogError("You tried to make a duplicate of something that is already a duplicate, you sicko. :) It's "
                + "okay. Not making a duplicate -- just returning your existing duplicate (" + window.name + ")");
            return window;
        } else {
            GameObject newWindow = NGUITools.AddChild(externalWindowsParent, window);
            NGUITools.SetLayer(newWindow, gameObject.layer);
            windowDuplicates.Add(windowName, newWindow);
            return newWindow;
        }
    }
}
