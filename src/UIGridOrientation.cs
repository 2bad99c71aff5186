/*
 * Switches a UIGrid, and optionally a drag panel and a panel clip, between the portrait and
 * landscape settings according to UISavedLayoutsManager.currentLayoutType. Start applies the
 * settings once. After that, every enable and every "RaiseLayoutChanged" event reapplies them, and
 * disabling drops the listener.
 */
using UnityEngine;

public class UIGridOrientation : MonoBehaviour {
	public float widthPortrait;
	public float heightPortrait;

	public float widthLandscape;
	public float heightLandscape;

	public int landscapeMaxPerLine = 3;

	public int portraitMaxPerLine = 3;

	public UIGrid.Arrangement portraitView = UIGrid.Arrangement.Vertical;
	public UIGrid.Arrangement landscapeView;

	public UIGrid grid;
	public UIDraggablePanel dragPanel;
	public UIPanel panel;

	private bool initialized = false;

	public Vector3 dragScalePortrait = Vector3.up;
	public Vector3 dragScaleLandscape = Vector3.right;

	public Vector4 panelClipPosLandscape = Vector4.zero;
	public Vector4 panelClipPosPortait = Vector4.zero;

	void Start () {
		OnLayoutChange ();
		initialized = true;
	}

	void OnEnable () {
		gameObject.AddEventListener("RaiseLayoutChanged", UISavedLayoutsManager.Instance.gameObject, HandleOnLayoutChanged);
		// On the first enable Start has not run yet, so the settings wait for it; later enables
		// reapply them only when a drag panel is set.
		if (dragPanel != null && initialized)
			OnLayoutChange();
	}

	void HandleOnLayoutChanged (IEventObject obj) {
		OnLayoutChange();
	}

	void OnLayoutChange() {
		if (dragPanel != null)
			dragPanel.scale = UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait ? dragScalePortrait : dragScaleLandscape;
		
		grid.maxPerLine = UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait ? portraitMaxPerLine : landscapeMaxPerLine;
		grid.arrangement = UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait ? portraitView : landscapeView;
		grid.cellWidth = UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait ? widthPortrait : widthLandscape;
		grid.cellHeight = UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait ? heightPortrait : heightLandscape;
		
		if (panel != null)
			panel.clipRange = UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Portrait ? panelClipPosPortait : panelClipPosLandscape;

		// The grid is laid out now and flagged for another layout on its next update; the drag
		// panel's scroll is then reset.
		grid.Reposition (false);
		grid.repositionNow = true;
		if (dragPanel != null)
			dragPanel.ResetPosition ();
	}

	void OnDisable() {
		gameObject.RemoveEventListener("RaiseLayoutChanged", UISavedLayoutsManager.Instance.gameObject, HandleOnLayoutChanged);
		
	}
}
