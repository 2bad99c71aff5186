using UnityEngine;

/// <summary>
/// Hides and shows a group of in-game controls: its tween played forward moves them away and in
/// reverse brings them back; without a tween the object is turned off and on.
/// </summary>
public class HideSpinControlsTween : MonoBehaviour
{
	public enum ControlsType
	{
		SpinControls,
		TopStatusBar,
	}

	public ControlsType controlsType = ControlsType.SpinControls;
	public UITweener hideTween;

	public void Show(bool show, ControlsType type)
	{
		if (type != controlsType)
		{
			return;
		}
		if (hideTween)
		{
			hideTween.Play(!show);
		}
		else
		{
			NGUITools.SetActive(gameObject, show);
		}
	}
}
