/// <summary>
/// A win starts a hot streak: the bet is locked and the machine respins at it for as long as the
/// wins go on; the first spin without a win ends the streak and unlocks the bet.
/// </summary>
public class WerewolfSlotMachine : SlotMachine
{
	public bool hotStreak = false;

	protected override void OnReelsStopped()
	{
		if (winTotal > 0 && (spinType == SpinType.NORMAL || spinType == SpinType.RESPIN))
		{
			hotStreak = true;
			SlotsEngine.Instance.LockBetSelection();
			InsertToken(SpinType.RESPIN, spinBetLevel);
		}
		else if (hotStreak)
		{
			hotStreak = false;
			SlotsEngine.Instance.UnlockBetSelection();
		}
	}
}
