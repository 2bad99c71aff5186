using UnityEngine;

/// <summary>
/// The player's club points: what each feat earns, and the running total the player has
/// contributed, kept in PlayerPrefs.
/// </summary>
public static class ClubManager
{
	public const int ClubPointsEarned_CollectBonus = 10;
	public const int ClubPointsEarned_LevelUp = 25;
	public const int ClubPointsEarned_BigWin = 15;

	private const string pointsKey = "player_club_points";

	/// <summary>
	/// Adds the points to the player's contribution; with showReceipt the clubs receipt window is
	/// queued with the points and what earned them.
	/// </summary>
	public static void contribute(int points, ContributionCondition condition, bool showReceipt = false)
	{
		PlayerPrefs.SetInt(pointsKey, PlayerPrefs.GetInt(pointsKey, 0) + points);
		PlayerPrefs.Save();

		if (showReceipt)
		{
			// GetWindow answers null when the popup view has no clubs receipt; EnableWindow then
			// only warns.
			ClubsReceipt receipt = ConnectionlessPopupManager.GetWindow<ClubsReceipt>();
			if (receipt != null)
			{
				receipt.contributionAmount = points;
				receipt.contributionCondition = condition;
			}
			ConnectionlessPopupManager.EnableWindow<ClubsReceipt>(Priority.Normal, true);
		}
	}
}
