/// <summary>
/// The state of a lobby machine: whether and why it is locked, and whether it is new.
/// </summary>
[System.Serializable]
public class MachineStatePayload
{
	public MachineLockedInfo LockedState;
	public bool IsNew;

	public MachineStatePayload(MachineLockedInfo lockedState, bool isNew)
	{
		LockedState = lockedState;
		IsNew = isNew;
	}
}
