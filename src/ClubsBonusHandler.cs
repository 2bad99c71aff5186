using System;

/// <summary>
/// Gives club points for paid purchases: ClubPointsPerDollar for each dollar paid, rounded. A free
/// purchase earns none, so the store shows no club receipt for it.
/// </summary>
public class ClubsBonusHandler
{
	public const int ClubPointsPerDollar = 10;

	private static ClubsBonusHandler instance;

	public static ClubsBonusHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ClubsBonusHandler();
			}
			return instance;
		}
	}

	public void ProcessPurchase(ref PurchaseModel purchase)
	{
		purchase.ClubsApplied = purchase.SalePrice > 0f;
		if (!purchase.ClubsApplied)
		{
			return;
		}

		purchase.ClubsContribution = (int)Math.Round(purchase.SalePrice * ClubPointsPerDollar);
		ClubManager.contribute(purchase.ClubsContribution, ContributionCondition.PURCHASE);
	}
}
