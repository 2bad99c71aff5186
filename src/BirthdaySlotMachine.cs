/// <summary>
/// When free spins start the player picks a feature set, which multiplies the free spin wins.
/// </summary>
public class BirthdaySlotMachine : SlotMachine
{
	private static readonly int[] FEATURE_SET_MULTIPLIERS = { 2, 3, 5 };

	private int freespinMultiplier = 1;

	/// <summary>
	/// -1 (no choice) keeps the free spins unmultiplied.
	/// </summary>
	public void SelectFeatureSet(int index)
	{
		freespinMultiplier = index >= 0 ? FEATURE_SET_MULTIPLIERS[index] : 1;
	}

	protected override int SpinMultiplier()
	{
		return spinType == SpinType.FREESPIN ? freespinMultiplier : base.SpinMultiplier();
	}

	protected override void OnReelsStopped()
	{
		if (freespinFeatureTriggered)
		{
			freespinMultiplier = 1;
		}
	}
}
