using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The game's specials (double XP, doubled collect bonus, ...), each active inside the time windows
/// scheduled for it in the TextAsset "specials" in the data folder (App.Config.ResourcesDataPath):
/// a "specials" list of { "id", "start", "end" }, the times in Unix seconds (UTC).
/// </summary>
public static class SpecialsManager
{
	public const string double_xp = "double_xp";
	public const string triple_xp = "triple_xp";
	public const string double_levelup_reward = "double_levelup_reward";
	public const string double_bonus_collect = "double_bonus_collect";
	public const string bonus_each_2_hours = "bonus_each_2_hours";
	public const string extra_bonus_spins = "extra_bonus_spins";
	public const string double_xp_tournament = "double_xp_tournament";
	public const string ten_xp_top_tournament = "ten_xp_top_tournament";
	public const string half_price_tournament = "half_price_tournament";

	private const string RESOURCE = "specials";

	private static List<Dictionary<string, object>> schedule;

	public static bool IsActive(string special)
	{
		if (schedule == null)
		{
			TextAsset asset = Resources.Load(App.Config.ResourcesDataPath + "/" + RESOURCE) as TextAsset;
			Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;
			schedule = new List<Dictionary<string, object>>();
			foreach (object entry in (List<object>)data["specials"])
			{
				schedule.Add((Dictionary<string, object>)entry);
			}
		}

		double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		foreach (Dictionary<string, object> entry in schedule)
		{
			if (entry["id"].ToString() == special
				&& now >= Convert.ToDouble(entry["start"], CultureInfo.InvariantCulture)
				&& now < Convert.ToDouble(entry["end"], CultureInfo.InvariantCulture))
			{
				return true;
			}
		}
		return false;
	}
}
