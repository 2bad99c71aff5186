/*
 * Each enable activates the next object in toggleGroups and deactivates the rest.
 */
using UnityEngine;

public class ToggleNextWhenActivated : MonoBehaviour
{
	public GameObject[] toggleGroups;
	
	int current = -1;
	
	void OnEnable()
	{
		// Starts at -1, so the first enable shows index 0; past the last index, every group is
		// deactivated.
		current ++;
		
		for (int i = 0; i < toggleGroups.Length; i++) {
			NGUITools.SetActive(toggleGroups[i], i == current);
		}
	}
}
