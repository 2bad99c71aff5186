/*
 * Shows its object when the machine is unlocked and hides it when locked; setting inverse to false
 * flips this.
 */
using UnityEngine;

public class ToggleBasedOnMachineLocked : MachineDisplay {
	[SerializeField] bool inverse = true;

	public override void UpdateDisplay (MachineStatePayload machineInfo, UpdateCondition condition) {
		bool locked = machineInfo.LockedState.IsLocked();
		NGUITools.SetActive(this.gameObject, inverse ? !locked : locked);
	}
}
