/// <summary>
/// Handles the bonus wheel's second jackpot wedge, a special purchase: once bought, the player's
/// wheel carries two jackpot wedges (PlayerProperties.twoJackpotWedges).
/// </summary>
public class SpinWheelPurchaseHandler : SpecialPurchaseHandler
{
	public const string jackpotWedgeId = "slots_jackpot_wedge1";

	public override string PackageId
	{
		get
		{
			return jackpotWedgeId;
		}
	}

	public override void HandlePurchase(string id = "")
	{
		App.Player.Properties.SaveJackpotWedgePurchase(1);
		App.Player.SaveState();
		ServerHandler.Instance.RequestDataFlush();
		// The wheel's odds and wedges carry the new jackpot wedge at once.
		Economy.initBonusWheel();
		if (BonusWheelWindow.Instance != null)
		{
			BonusWheelWindow.Instance.PrepareWheel();
		}
	}

	public override bool CanHandlePurchase(string id)
	{
		return id == PackageId;
	}
}
