/// <summary>
/// What earned the club points handed to ClubManager.contribute.
/// </summary>
public enum ContributionCondition
{
	BIG_WIN,
	BONUS_COLLECT,
	PURCHASE
}
