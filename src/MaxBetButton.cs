using UnityEngine;

/// <summary>
/// Sets the highest bet when clicked.
/// </summary>
public class MaxBetButton : MonoBehaviour
{
	void OnClick()
	{
		MonoSingleton<GameControlUI>.Instance.OnMaxBetPress();
	}
}
