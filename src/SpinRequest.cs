/// <summary>
/// One queued spin token of a SlotMachine: what kind of spin it is and the bet it plays at.
/// </summary>
public class SpinRequest
{
	public SlotMachine.SpinType type;
	/// <summary>
	/// 0 when the spin was queued without a bet.
	/// </summary>
	public decimal betLevel;

	public SpinRequest(SlotMachine.SpinType type, decimal betLevel)
	{
		this.type = type;
		this.betLevel = betLevel;
	}
}
