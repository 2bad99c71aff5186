/*
 * Runs one tutorial hint's three tweens, star position, window scale and star colour, and keeps
 * the star's path and the window tail lined up with the anchored point pointA. Awake stores the
 * tweens' configured delays and durations, because reverse play overwrites them and forward play
 * must restore them. While enabled, the component listens for "RaiseLayoutChanged" and recomputes
 * the star's start and end points from pointA. Update slides the tail under pointA every frame.
 * The anchor methods attach pointAnchor either to a transform or to the first UIWidget found in a
 * depth-first search.
 */
using UnityEngine;


public class TutorialAnimationHandle : MonoBehaviour {
	public TweenPosition starPosition;
	public TweenScale windowScale;
	public TweenColor starColor;
	public Transform pointA;
	public UIAnchor pointAnchor;
	public GameObject windowTail;
	public Transform windowCenterNode;
	public Transform baseLineTop;
	public Transform baseLineBottom;
	public UIWidget background;
	public float xOffset = -20;

	private float starPosDelay;
	private float starPosDuration;
	private float windowScaleDelay;
	private float windowScaleDuration;
	private float starColorDelay;
	private float yOffset;

	void Awake() {
		starPosDelay = starPosition.delay;
		starPosDuration = starPosition.duration;
		
		windowScaleDelay = windowScale.delay;
		starColorDelay = starColor.delay;
		windowScaleDuration = windowScale.duration;
		// This is the background's height in this object's space. Example: relative height 0.5 ×
		// background scale 100 × own scale 1 gives 50.
		yOffset = background.relativeSize.y * background.cachedTransform.localScale.y * transform.localScale.y;
	}

	void OnDisable() {
		gameObject.RemoveEventListener("RaiseLayoutChanged", UISavedLayoutsManager.Instance.gameObject, HandleOnLayoutChanged);

	}
	void OnEnable() {
		gameObject.AddEventListener("RaiseLayoutChanged", UISavedLayoutsManager.Instance.gameObject, HandleOnLayoutChanged);
		// Run once on enable so the positions match the current layout before any event arrives.
		HandleOnLayoutChanged(null);
	}

	void Update() {
		UpdateWindowTail();
	}

	void HandleOnLayoutChanged (IEventObject obj) {
		// pointA's position is divided by this object's scale on each axis. Example: x 200 at
		// scale 2 gives from.x 100.
		starPosition.from = new Vector3 (pointA.localPosition.x / transform.localScale.x, pointA.localPosition.y / transform.localScale.y, pointA.localPosition.z / transform.localScale.z);
		RepositionPointB();
	}


	void RepositionPointB() {
		// A point above centre goes to the top baseline, otherwise to the bottom baseline plus
		// yOffset; x is the point's plus xOffset. Both are divided by the scale as the start is.
		Vector3 position = new Vector3((pointA.transform.localPosition.x + xOffset) / transform.localScale.x, (pointA.transform.localPosition.y > 0 ? baseLineTop.transform.localPosition.y : baseLineBottom.transform.localPosition.y + yOffset) / transform.localScale.y, 0f);
		starPosition.to = position;
	}

	public void PlayAll(bool forward) {
		PlayStarPosition(forward);
		PlayWindowScale(forward);
		PlayStarColor(forward);
	}

	public void HideUI (bool isActive) {
		NGUITools.SetActive(gameObject, isActive);
	}
	
	public void PlayStarPosition(bool forward) {
		// Recomputed before every play because pointA may have moved with its anchor.
		HandleOnLayoutChanged(null);
		// PlayAll calls this before PlayWindowScale, so the reverse delay is the window's delay
		// from the previous play divided by 1.4. Example: 0.7 gives 0.5 s.
		starPosition.delay = forward ? starPosDelay : windowScale.delay / 1.4f;
		starPosition.duration = forward ? starPosDuration : starPosDuration;
		starPosition.Play(forward);
	}
	
	public void PlayWindowScale(bool forward) {
		// In reverse the window collapses almost at once, after 0.2 s.
		windowScale.delay = forward ? windowScaleDelay : 0.2f;
		windowScale.duration = forward ? windowScaleDuration : 0.01f;
		windowScale.Play(forward);
	}
	
	public void PlayStarColor(bool forward) {
		// In reverse the colour waits for the window's stored forward delay.
		starColor.delay = forward ? starColorDelay : windowScaleDelay;
		starColor.Play(forward);
	}
	
	void UpdateWindowTail() {
		// The tail takes pointA's world x, then its local x is clamped to 41..325 with y and z
		// zeroed. Example: local x 400 becomes 325.
		windowTail.transform.position = new Vector3(pointA.transform.position.x, windowTail.transform.position.y, windowTail.transform.position.z);
		windowTail.transform.localPosition = new Vector3(Mathf.Clamp(windowTail.transform.localPosition.x, 41f, 325f), 0f, 0f);
	}
	
	public void AnchorToTransform(Transform t) {
		pointAnchor.transformObject = t;
		pointAnchor.InactiveInitialize();
	}
	
	public void AnchorToClosestWidget(Transform t) {
		// Once a widget container is set, the search stops; this also ends the recursion.
		if (pointAnchor.widgetContainer != null) return;
		UIWidget widget = t.GetComponent<UIWidget>();
		
		
		if (widget != null) {
			pointAnchor.widgetContainer = widget;
			pointAnchor.InactiveInitialize();
		}
		else if(pointAnchor.widgetContainer == null) {
			// Children are searched in order, depth first, and the loop stops at the first widget
			// found.
			for (int i = 0; i < t.childCount; i++) {
				if (pointAnchor.widgetContainer != null) {
					break;
				}
				AnchorToClosestWidget(t.GetChild(i));
			}
		}
	}
}
