using UnityEngine;

/// <summary>
/// The choice of power spin multiplier offered when the power meter is full: each button starts
/// power spins at its multiplier.
/// </summary>
public class PowerSpinActivateChoice : MonoBehaviour
{
	public UIButton[] multiplierButtons;
	public int[] multipliers = { 2, 3, 5 };

	void Start()
	{
		foreach (UIButton button in multiplierButtons)
		{
			UIEventListener.Get(button.gameObject).onClick += OnMultiplierClicked;
		}
	}

	void OnMultiplierClicked(GameObject sender)
	{
		for (int i = 0; i < multiplierButtons.Length; i++)
		{
			if (multiplierButtons[i].gameObject == sender)
			{
				MonoSingleton<GameControlUI>.Instance.OnPowerUpMultiplierPressed(multipliers[i]);
			}
		}
		NGUITools.SetActive(gameObject, false);
	}
}
