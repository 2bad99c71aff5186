using UnityEngine;

/// <summary>
/// The popup that shows by how much the jackpot is multiplied at the current bet.
/// </summary>
public class JackpotMultiplierManager : MonoBehaviour
{
	public TweenScale scaleTween;
	public UILabel multiplierLabel;

	public void updateMultiplier(int multiplier)
	{
		multiplierLabel.text = multiplier.ToString() + "X";
	}
}
