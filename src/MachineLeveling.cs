using System;
using UnityEngine;

/// <summary>
/// Every machine has its own level, raised by the experience its spins earn. The levels (kept in
/// the player's machine scores) add to the collect bonus. Registers with InstantiatorManager as
/// "MachineLeveling".
/// </summary>
public class MachineLeveling : MonoBehaviour
{
	public const string id = "MachineLeveling";

	public const int DEFAULT_LEVEL = 1;
	public const int DEFAULT_XP = 0;
	/// <summary>
	/// A machine at level n needs n times this much experience for the next level.
	/// </summary>
	public const int XP_PER_LEVEL = 1000;
	/// <summary>
	/// Collect bonus credits for each machine level above the first.
	/// </summary>
	public const int BONUS_PER_LEVEL = 100;

	/// <summary>
	/// The bonus last collected, for display.
	/// </summary>
	public int totalBonusCreditsShow;

	private string[] machineNames = new string[0];
	private int[] machineLevels = new int[0];
	private int[] machineXPs = new int[0];

	void Awake()
	{
		InstantiatorManager.RegisterInstance(id, this);
	}

	void Start()
	{
		load();
	}

	/// <summary>
	/// Reads the level and experience of every machine from the player.
	/// </summary>
	public void load()
	{
		LevelDefinition[] levels = LevelManager.Instance.levels;
		machineNames = new string[levels.Length];
		machineLevels = new int[levels.Length];
		machineXPs = new int[levels.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			machineNames[i] = levels[i].levelName;
			machineLevels[i] = App.Player.Properties.GetMachineScoreLevel(machineNames[i]);
			machineXPs[i] = App.Player.Properties.GetMachineScoreXP(machineNames[i]);
		}
	}

	/// <summary>
	/// Each spin adds at most machineXPThrottle of what the next level needs.
	/// </summary>
	public void addMachineXP(string machineName, int xp)
	{
		int i = Array.IndexOf(machineNames, machineName);
		if (i < 0)
		{
			return;
		}

		int needed = machineLevels[i] * XP_PER_LEVEL;
		machineXPs[i] += (int)Math.Min(xp, needed * Economy.machineXPThrottle);
		while (machineXPs[i] >= needed)
		{
			machineXPs[i] -= needed;
			machineLevels[i]++;
			needed = machineLevels[i] * XP_PER_LEVEL;
		}
		save(i);
	}

	/// <summary>
	/// The collect bonus: the periodic bonus plus the machine level bonus.
	/// </summary>
	public int getTotalBonus()
	{
		return Economy.periodicCreditBonus + getTotalExtraBonus();
	}

	/// <summary>
	/// The bonus the machine levels add, over all machines.
	/// </summary>
	public int getTotalExtraBonus()
	{
		int bonus = 0;
		foreach (int level in machineLevels)
		{
			bonus += (level - DEFAULT_LEVEL) * BONUS_PER_LEVEL;
		}
		return bonus;
	}

	public void resetAllMachines()
	{
		for (int i = 0; i < machineNames.Length; i++)
		{
			machineLevels[i] = DEFAULT_LEVEL;
			machineXPs[i] = DEFAULT_XP;
			save(i);
		}
	}

	public void increaseMachineLevel()
	{
		SetCurrentMachineLevel(1);
	}

	public void decreaseMachineLevel()
	{
		SetCurrentMachineLevel(-1);
	}

	private void SetCurrentMachineLevel(int change)
	{
		int i = Array.IndexOf(machineNames, LevelManager.currentLevelName);
		if (i < 0)
		{
			return;
		}
		machineLevels[i] = Math.Max(machineLevels[i] + change, DEFAULT_LEVEL);
		machineXPs[i] = DEFAULT_XP;
		save(i);
	}

	private void save(int i)
	{
		App.Player.Properties.SetMachineScore(machineNames[i], machineLevels[i], machineXPs[i]);
	}
}
