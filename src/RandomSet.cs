using System.Collections.Generic;

/// <summary>
/// A weighted set of ids to draw from. Without replacement a drawn id is used up until reset.
/// </summary>
public class RandomSet
{
	/// <summary>
	/// When true, drawn ids stay in the set.
	/// </summary>
	public bool replacement = false;

	private List<int> ids = new List<int>();
	private List<int> weights = new List<int>();
	private List<bool> used = new List<bool>();

	/// <summary>
	/// A whole number from low to high, both included.
	/// </summary>
	public static int singleInRange(int low, int high)
	{
		return UnityEngine.Random.Range(low, high + 1);
	}

	public void add(int id, int weight)
	{
		ids.Add(id);
		weights.Add(weight);
		used.Add(false);
	}

	public void clear()
	{
		ids.Clear();
		weights.Clear();
		used.Clear();
	}

	/// <summary>
	/// Puts every used id back.
	/// </summary>
	public void reset()
	{
		for (int i = 0; i < used.Count; i++)
		{
			used[i] = false;
		}
	}

	/// <summary>
	/// Takes the id out of the draw, as if it had been drawn.
	/// </summary>
	public void use(int id)
	{
		int index = ids.IndexOf(id);
		if (index >= 0)
		{
			used[index] = true;
		}
	}

	/// <summary>
	/// How many ids are left to draw.
	/// </summary>
	public int count()
	{
		int left = 0;
		foreach (bool u in used)
		{
			if (!u)
			{
				left++;
			}
		}
		return left;
	}

	/// <summary>
	/// Draws one of the ids left, by weight, or with even odds when ignoreWeights is set; -1 when
	/// none is left.
	/// </summary>
	public int roll(bool ignoreWeights)
	{
		int total = 0;
		for (int i = 0; i < ids.Count; i++)
		{
			if (!used[i])
			{
				total += ignoreWeights ? 1 : weights[i];
			}
		}

		int pick = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < ids.Count; i++)
		{
			if (used[i])
			{
				continue;
			}
			pick -= ignoreWeights ? 1 : weights[i];
			if (pick < 0)
			{
				if (!replacement)
				{
					used[i] = true;
				}
				return ids[i];
			}
		}
		return -1;
	}
}
