using UnityEngine;

/// <summary>
/// High-roller mode: machines play at a price of 100 on the shared high-roller jackpot, and the
/// lobby locks the machines that have no high-roller play. Toggling posts "OnHighRollerChange";
/// machine launches wait while the switch is in progress.
/// </summary>
public class HighRollerManager : MonoBehaviour
{
	public static bool isEnabled = false;
	public static bool isTransitioning = false;

	public float transitionTime = 1f;

	public void ToggleHighRollerMode()
	{
		isTransitioning = true;
		isEnabled = !isEnabled;
		NotificationCenter.DefaultCenter.PostNotification(this, "OnHighRollerChange");
		Invoke("EndTransition", transitionTime);
	}

	private void EndTransition()
	{
		isTransitioning = false;
	}
}
