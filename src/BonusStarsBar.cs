using UnityEngine;

/// <summary>
/// A row of stars filled one after another by the stars flying from free spin symbols.
/// </summary>
public class BonusStarsBar : MonoBehaviour
{
	public FilledStar[] stars;

	private int nextStar;
	private int filledCount;

	/// <summary>
	/// Where the next flying star goes; each call takes the next star, the last one is reused.
	/// </summary>
	public Transform GetNextBonusStar()
	{
		Transform point = stars[nextStar].flyToPoint;
		nextStar = Mathf.Min(nextStar + 1, stars.Length - 1);
		return point;
	}

	void OnFlyingStarArrived(int reel)
	{
		if (filledCount < stars.Length)
		{
			stars[filledCount].Fill(true);
			filledCount++;
		}
	}

	public void ResetStars()
	{
		nextStar = 0;
		filledCount = 0;
		foreach (FilledStar star in stars)
		{
			star.Fill(false);
		}
	}
}
