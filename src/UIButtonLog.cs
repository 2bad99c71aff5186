/*
 * Registers with UIButtonLogManager on Awake and reports press-downs before NGUI's own press
 * handling.
 */
using UnityEngine;

public class UIButtonLog : UIButton {

	// Use this for initialization
	private void Awake () {
		UIButtonLogManager.Register(this);
	}

	override public void OnPress (bool isPressed) {
		
		if (isPressed) {
			UIButtonLogManager.TrackPress(this);
		}

		base.OnPress(isPressed);
	}
}
