/*
 * Asks MapHandler to open the map each time this object is enabled.
 */
using UnityEngine;

public class MapOpener : MonoBehaviour {
	
	void OnEnable()
	{
		MapHandler.Instance.OpenMap();
	}
}
