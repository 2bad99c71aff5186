/*
 * Finds the scene's HighRollerManager once in Awake and toggles high roller mode on each click.
 */
using UnityEngine;

public class ButtonToggleHighRoller : MonoBehaviour 
{
	HighRollerManager highRollerManager;
	
	void Awake () 
	{
		highRollerManager = FindObjectOfType(typeof(HighRollerManager)) as HighRollerManager;
	}
		
	void OnClick()
	{
		highRollerManager.ToggleHighRollerMode();
	}
}
