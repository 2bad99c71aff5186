/*
 * Disables this object's collider on all builds outside the Unity editor.
 */
using UnityEngine;

public class FreeSpinsZeroCheat : MonoBehaviour
{
	void Start ()
	{
		if (!Application.isEditor){
			collider.enabled = false;
		}
	}
}
