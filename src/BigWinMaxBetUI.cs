using UnityEngine;

/// <summary>
/// Shown with a big win won below the highest bet: its button sets the highest bet; a tap
/// elsewhere on it closes it.
/// </summary>
public class BigWinMaxBetUI : MonoBehaviour
{
	public UIButton maxBetButton;

	void Start()
	{
		UIEventListener.Get(maxBetButton.gameObject).onClick += OnMaxBetClicked;
	}

	void OnMaxBetClicked(GameObject sender)
	{
		MonoSingleton<GameControlUI>.Instance.OnMaxBetPress();
		NGUITools.SetActive(gameObject, false);
	}

	void OnClick()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
