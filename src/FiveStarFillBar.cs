using UnityEngine;

/// <summary>
/// One star per reel, filled when a free spin symbol's star flies in from that reel. When the
/// last reel stops with every star filled, the bar empties for the next round.
/// </summary>
public class FiveStarFillBar : MonoBehaviour
{
	public FilledStar[] filledStars;

	public bool IsFilled(int reel)
	{
		return filledStars[reel].filled;
	}

	void OnFlyingStarArrived(int reel)
	{
		filledStars[reel].Fill(true);
	}

	public void SpinFinished(int reel)
	{
		if (reel < filledStars.Length - 1)
		{
			return;
		}
		foreach (FilledStar star in filledStars)
		{
			if (!star.filled)
			{
				return;
			}
		}
		foreach (FilledStar star in filledStars)
		{
			star.Fill(false);
		}
	}
}
