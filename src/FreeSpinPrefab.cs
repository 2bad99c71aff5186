/*
 * Component whose Start and Update methods are empty.
 */
using UnityEngine;

public class FreeSpinPrefab : MonoBehaviour 
{
	private bool preInitialize;
	
	void Start () 
	{
	}

	void Update () 
	{
	}
}
