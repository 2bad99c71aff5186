using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The player's VIP level, which follows the dollars spent (Player.TotalPurchase) through the
/// level thresholds of the TextAsset "vip_levels" in the data folder (App.Config.ResourcesDataPath):
/// "levels" holds the total spend at which each level from 1 up starts. Level 0 is below the first
/// threshold; the last threshold is the maximum level.
/// </summary>
public class VipHandler
{
	private const string RESOURCE = "vip_levels";

	private static VipHandler instance;

	private List<float> levels;

	public static VipHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new VipHandler();
			}
			return instance;
		}
	}

	private VipHandler()
	{
		TextAsset asset = Resources.Load(App.Config.ResourcesDataPath + "/" + RESOURCE) as TextAsset;
		Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;
		levels = new List<float>();
		foreach (object threshold in (List<object>)data["levels"])
		{
			levels.Add(Convert.ToSingle(threshold, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// The purchase has already been added to the player's total, which sets the level by itself;
	/// the level reached is logged.
	/// </summary>
	public void ProcessPurchase(ref PurchaseModel purchase)
	{
		Debug.Log("VipHandler: after " + purchase.Id + " the VIP level is " + GetVIPLevel());
	}

	public int GetVIPLevel()
	{
		int level = 0;
		while (level < levels.Count && App.Player.TotalPurchase >= levels[level])
		{
			level++;
		}
		return level;
	}

	public bool IsMaxLevel()
	{
		return GetVIPLevel() >= levels.Count;
	}

	/// <summary>
	/// Dollars still to spend to reach the next level; 0 at the maximum level.
	/// </summary>
	public float AmountNeededForNextVIPLevel()
	{
		if (IsMaxLevel())
		{
			return 0f;
		}
		return levels[GetVIPLevel()] - App.Player.TotalPurchase;
	}

	/// <summary>
	/// Dollars spent since the current level started.
	/// </summary>
	public float GetAmountSpentThisLevel()
	{
		return App.Player.TotalPurchase - LevelStart(GetVIPLevel());
	}

	/// <summary>
	/// Dollars from the start of the current level to the next one; at the maximum level, the span of
	/// that last level.
	/// </summary>
	public float GetTotalAmountToSpendThisLevel()
	{
		int level = Math.Min(GetVIPLevel(), levels.Count - 1);
		return levels[level] - LevelStart(level);
	}

	/// <summary>
	/// Progress through the current level, from 0 to 1; 1 at the maximum level.
	/// </summary>
	public float GetLevelProgressPercent()
	{
		if (IsMaxLevel())
		{
			return 1f;
		}
		return GetAmountSpentThisLevel() / GetTotalAmountToSpendThisLevel();
	}

	private float LevelStart(int level)
	{
		return level == 0 ? 0f : levels[level - 1];
	}
}
