using UnityEngine;

/// <summary>
/// A credits icon beside one part of the collect-bonus window (which part is ticked in the view);
/// the window hides it while that part is still counting down.
/// </summary>
public class DynamicCreditsIcon : MonoBehaviour
{
	public bool LoginBonus;
	public bool VipBonus;
	public bool MoreGamesBonus;

	public void ToggleCreditsIcon(bool show)
	{
		NGUITools.SetActive(gameObject, show);
	}
}
