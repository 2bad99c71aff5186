/*
 * Each achievement id becomes a PlayerPrefs flag under "achievement_" plus the id, so an unlock is
 * written, saved and logged only the first time.
 */
using UnityEngine;

/// <summary>
/// The player's achievements: each unlocks once, kept in PlayerPrefs.
/// </summary>
public static class AchievementsManager
{
	public const string SLOTS_10_SPINS = "slots_10_spins";
	public const string SLOTS_BIG_WIN = "slots_big_win";
	public const string SLOTS_MAX_BET = "slots_max_bet";
	public const string SLOTS_REACH_LEVEL_7 = "slots_reach_level_7";

	public static void UnlockAchievement(string achievementId)
	{
		string key = "achievement_" + achievementId;
		// Only the key's presence counts, not its stored value; repeat calls return here.
		if (PlayerPrefs.HasKey(key))
		{
			return;
		}
		PlayerPrefs.SetInt(key, 1);
		// Flushes to disk at once rather than waiting for a later save.
		PlayerPrefs.Save();
		Debug.Log("Achievement unlocked: " + achievementId);
	}
}
