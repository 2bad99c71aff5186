/*
 * Holds one machine's name and last state and passes each update to the MachineDisplay components
 * beneath it. A click on a locked machine only refreshes those displays. A click on an unlocked
 * one goes to MachineStateManager, which may launch the level.
 */
using UnityEngine;

public class MachineDisplayRoot : MonoBehaviour
{
	public string MachineName;
	public MachineStatePayload MachineState;

	private bool initialized;
	[SerializeField] MachineDisplay[] childDisplayComponents;

	/// <summary>
	/// In edit mode the array is cleared and rescanned on every access, inactive children included,
	/// and each child gets this root as its displayRoot. In play mode the serialized array is
	/// returned as it is, and the first access only sets initialized.
	/// </summary>
	MachineDisplay[] ChildDisplayComponents
	{
		get
		{
			if (!Application.isPlaying)
			{
				childDisplayComponents = null;
			}
			if (childDisplayComponents == null || !initialized)
			{
				if (!Application.isPlaying)
				{
					childDisplayComponents = GetComponentsInChildren<MachineDisplay>(true);
					foreach (MachineDisplay d in childDisplayComponents)
					{
						d.displayRoot = this;
					}
				}
				if (Application.isPlaying)
				{
					initialized = true;
				}
			}
			return childDisplayComponents;
		}
	}

	public void UpdateMachineDisplays(MachineStatePayload machineInfo, UpdateCondition condition)
	{
		foreach (MachineDisplay d in ChildDisplayComponents)
		{
			if (d)
			{
				d.UpdateDisplay(machineInfo, condition);
			}
		}
		// Stored after the children are updated, so DoClick and the one-argument overload read
		// this state next.
		MachineState = machineInfo;
	}

	public void UpdateMachineDisplays(UpdateCondition condition)
	{
		foreach (MachineDisplay d in ChildDisplayComponents)
		{
			if (d)
			{
				d.UpdateDisplay(MachineState, condition);
			}
		}
	}

	private int clickCount = 0;
	public void DoClick()
	{
		if (MachineState.LockedState.IsLocked())
		{
			if (Application.isEditor)
			{
				// The count is never reset, so from the sixth click on, each click clears the lock
				// fields again.
				clickCount++;
				// in the editor, repeated clicks unlock the machine
				if (clickCount >= 6)
				{
					MachineState.LockedState.ComingSoon = false;
					MachineState.LockedState.IsExpired = false;
					MachineState.LockedState.UnlockLevel = 0;
				}
			}
			// just update without doing anything
			UpdateMachineDisplays(UpdateCondition.OnClickedLocked);
		}
		else
		{
			MachineStateManager.Instance.HandleUnlockedMachineClicked(MachineName, this);
		}
	}
}
