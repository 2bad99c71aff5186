using UnityEngine;

/// <summary>
/// Turns autospin on and off: while on, the engine starts the next spin by itself after each one.
/// </summary>
public class ButtonAutoSpin : MonoSingleton<ButtonAutoSpin>
{
	public bool autoSpinActive { get; private set; }

	void OnClick()
	{
		if (autoSpinActive)
		{
			CancelAutoSpin();
		}
		else
		{
			autoSpinActive = true;
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.PlayerToggleAutospinButton(true);
		}
	}

	public void CancelAutoSpin()
	{
		autoSpinActive = false;
		MonoSingletonSelfGenerating<SlotsEngine>.Instance.PlayerToggleAutospinButton(false);
	}
}
