using UnityEngine;

/// <summary>
/// A part of a lobby machine button that shows something of the machine's state; its
/// MachineDisplayRoot hands it every new state with the reason for the update.
/// </summary>
public abstract class MachineDisplay : MonoBehaviour
{
	[HideInInspector]
	public MachineDisplayRoot displayRoot;

	public abstract void UpdateDisplay(MachineStatePayload machineInfo, UpdateCondition condition);
}
