/*
 * Turns a one-finger drag on this widget into a debug shortcut. Drag deltas are summed from press
 * and measured along one chosen direction. The first time that amount reaches the threshold during
 * a press, it opens a debug object and a DebugTweakPanel view, or sends a message to another
 * object. If no panel exists yet, that swipe only asks DebugTweakPanelInstantiator to skip its
 * load delay. The widget turns itself off at Start on devices outside the company list.
 */
using UnityEngine;

public class DebugGameSwipeGesture : MonoBehaviour
{
	private bool showDebug;

	[HeaderAttribute("Activate debug feature:")]
	public DebugFeatures debugFeature;
	
	public enum DebugFeatures {None, TweakCheatPanel, LevelSelector, LanguageSelector}

	public GameObject eventReceiver;
	[HeaderAttribute("or")]
	public string sendEvent = string.Empty;
	
	public GameObject debugObject;
	
	/// <summary>
	/// Compared with the drag projected onto the chosen direction, in drag-delta units. For
	/// example, with Right, deltas (10,3) and (8,-2) give 18, which passes 16.
	/// </summary>
	public float minimumDragMagnitude = 16.0f;
	
	private Vector2 draggedAmountSincePressed;
	/// <summary>
	/// Set on the first successful trigger and cleared only on the next press, so each press acts
	/// at most once.
	/// </summary>
	private bool swipeHandled;
	
	public SwipeDirection activateOnSwipeDirection = SwipeDirection.Right;

	public enum SwipeDirection {Left, Right, Up, Down}
	
	public void Start ()
	{
		if (!AllowedDevices.CompanyDevice ()) {
			NGUITools.SetActive (gameObject, false);
		}
	}
	
	public void OnPress (bool isPressed)
	{
		if (isPressed) {
			// Each press starts a fresh measurement; movement from earlier presses does not carry
			// over.
			draggedAmountSincePressed = Vector2.zero;
			swipeHandled = false;
		} else {
			// On release the threshold test is inclusive, so a drag of exactly 16 fires only here
			// and not in OnDrag, which needs strictly more.
			OnRelease ();
		}
	}
	
	public void OnDrag (Vector2 delta)
	{
		draggedAmountSincePressed += delta;
		if (GetGestureDragAmount () > minimumDragMagnitude) {
			OnRelease ();
		}
	}
	
	public void OnRelease ()
	{
		// Only movement along the chosen direction counts; a drag the other way gives a negative
		// amount. A swipe acts once, however long it is dragged on after passing the threshold.
		if (swipeHandled || GetGestureDragAmount () < minimumDragMagnitude) {
			return;
		}
		swipeHandled = true;
        
		// The swipe is already marked handled, so after requesting the load this press does
		// nothing more; a later swipe is needed to open the panel.
		if (!DebugTweakPanel.Instance) {
			// In case the gesture does super early before instantiator has a chance
			DebugTweakPanelInstantiator.LoadInstantly ();
			return;
		}
		if (debugObject){
			NGUITools.SetActive(debugObject, true);
		}
		// A chosen feature takes precedence; sendEvent is used only when debugFeature is None.
		if (debugFeature != DebugFeatures.None) {
			if (debugFeature == DebugFeatures.TweakCheatPanel) {
				DebugTweakPanel.Instance.ShowDebugTweakPanel (true);
				DebugTweakPanel.Instance.CenterWindowPosition ();
			} else if (debugFeature == DebugFeatures.LevelSelector) {
				DebugTweakPanel.Instance.ShowLevelSelector (true);
			} else if (debugFeature == DebugFeatures.LanguageSelector) {
				DebugTweakPanel.Instance.ShowLanguageSelector (true);
			}
		} else if (eventReceiver != null && !string.IsNullOrEmpty (sendEvent)) {
			eventReceiver.SendMessage (sendEvent);
		}
	}
	
	private float GetGestureDragAmount ()
	{
		float dragAmount = 0;
		// Left and Down negate the axis so that movement in the wanted direction is positive. For
		// example, a total of (-20,5) with Left gives 20.
		switch (activateOnSwipeDirection) {
		case SwipeDirection.Left:
			dragAmount = -draggedAmountSincePressed.x;
			break;
		case SwipeDirection.Right:
			dragAmount = draggedAmountSincePressed.x;
			break;
		case SwipeDirection.Down:
			dragAmount = -draggedAmountSincePressed.y;
			break;
		case SwipeDirection.Up:
			dragAmount = draggedAmountSincePressed.y;
			break;
		}
        
		return dragAmount;
	}
}
