/*
 * Lifts a chosen object onto a focus panel over a fading backdrop the first time this component is
 * enabled while the player cannot cover the machine's play price and a free store item is offered.
 * The shown state is saved in PlayerPrefs, so the hint appears once. Awake destroys the component
 * in one game; otherwise, if the hint is unshown and a free item is offered, it saves the object's
 * local position and listens for a store button click and the "BackupFreeRedeemed" notification.
 * Either of those, or a later enable while the backdrop is still active, returns the object to its
 * parent after the fade. targetParent holds the saved parent from focus until that release.
 */
using UnityEngine;
using System.Collections;

public class StoreTutorialFocus : MonoBehaviour {
	public GameObject preferredStoreButton;
	public TweenAlpha backgroundAlpha;
	public UIPanel panel;
	public GameObject affectedObject;

	private const string OOCTUTORIALKEY = "OOCTUTORIALKEY";
	private bool AlreadyDisplayed {
		get {
			// Any stored value of 1 or more counts as shown; the default 0 means the key was never
			// written.
			return PlayerPrefs.GetInt(OOCTUTORIALKEY, 0) < 1 ? false : true;
		}
		set {
			PlayerPrefs.SetInt(OOCTUTORIALKEY, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	private Transform targetParent;
	private Vector3 originalLocalPos = Vector3.zero;
	/// <summary>
	/// Set on the first release by click or notification, so the other path then does nothing.
	/// </summary>
	private bool hasClicked = false;

	void Awake() {
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsHeaven) {
			enabled = false;
			NGUITools.Destroy(gameObject);
		} else {
			if(!AlreadyDisplayed) {
				if (StoreController.ShouldShowFreeItem) {
					// Captured only here; the release restores this position inside the old
					// parent, because SetFocus zeroes the local position.
					originalLocalPos = affectedObject.transform.localPosition;
					RegisterEvent();
					NotificationCenter.DefaultCenter.AddObserver(this, "BackupFreeRedeemed");
				}
			}
		}
	}

	void OnEnable() {
		// Example: a play price of 500 with 300 credits is out of credits. The flag is saved
		// before focusing, so a later enable cannot show the hint again.
		if (isPlayerOutOfCredits() && !AlreadyDisplayed && StoreController.ShouldShowFreeItem) {
			AlreadyDisplayed = true;
			FocusPreferredItem (true);
		} else if (backgroundAlpha.gameObject.activeSelf) {
			FocusPreferredItem (false);
		}
	}

	bool isPlayerOutOfCredits () {
		return SlotsEngine.Instance.machine.currentPlayPrice > App.Player.credits;
	}

	void BackupFreeRedeemed() {
		// Requiring AlreadyDisplayed stops an event that arrives before the hint ever appeared
		// from running a release.
		if (!hasClicked && AlreadyDisplayed) {
			hasClicked = true;
			FocusPreferredItem(false);
		}
	}

	void RegisterEvent(){
		UIEventListener.Get (preferredStoreButton).onClick += OnStoreButtonClick;
	}

	void UnRegisterEvent(){
		UIEventListener.Get(preferredStoreButton).onClick -= OnStoreButtonClick;
	}

	void OnStoreButtonClick (GameObject sender) {
		if (!hasClicked && AlreadyDisplayed) {
			hasClicked = true;
			FocusPreferredItem(false);
		}
	}
	
	public void FocusPreferredItem(bool isFocused) {
		if (isFocused) {
			SetFocus (affectedObject);
		} else {
			StartCoroutine(yieldUnFocus(affectedObject));
		}
	}
	
	private void SetFocus(GameObject go) {
		if (go == null) return;
		
		TweenAlphaBG (true);
		// The parent is saved before reparenting, so the release knows where to put the object
		// back.
		targetParent = go.transform.parent.transform;
		go.transform.parent = panel.transform;
		go.transform.localPosition = Vector3.zero;
		
		RedrawWidget(go);
	}
	
	
	private void UnFocus(GameObject go) {
		if (go == null) return;
		
		TweenAlphaBG (false);
		go.transform.parent = targetParent;
		go.transform.localPosition = originalLocalPos;
		
		targetParent = null;
		
		RedrawWidget(go);
		
		UnRegisterEvent();
	}

	IEnumerator yieldUnFocus(GameObject go) {
		// A null targetParent means nothing is focused, either never focused or already released,
		// so a second release stops here.
		if (go == null || targetParent == null)
			yield break;
		TweenAlphaBG (false);
		// The object stays above the backdrop until the fade ends. For example, delay 0.2 and
		// duration 0.5 wait 0.7 s.
		yield return new WaitForSeconds(backgroundAlpha.delay + backgroundAlpha.duration);
		go.transform.parent = targetParent;
		go.transform.localPosition = originalLocalPos;
		
		targetParent = null;
		
		RedrawWidget(go);
		UnRegisterEvent();
		// Lets UITutorialManager queue its store hint on the next store close.
		UITutorialManager.canShowStoreCloseTutorial = true;
	}


		
	/// <summary>
	/// After reparenting, every child widget, inactive ones included, is told its parent changed
	/// and marked dirty, so NGUI rebuilds it under the new panel.
	/// </summary>
	private void RedrawWidget(GameObject go) {
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget> (true);
		
		foreach (UIWidget widget in widgets) {
			widget.ParentHasChanged();
			widget.MarkAsChanged();
		}
		
	}


	#region Box Background
	
	private void TweenAlphaBG(bool play) {
		if (play) {
			NGUITools.SetActive(backgroundAlpha.gameObject, true);
			backgroundAlpha.Play(true);
		} else {
			backgroundAlpha.Play (false);
			// The backdrop is deactivated only after the reverse tween's delay plus duration has
			// passed.
			StartCoroutine(SetActiveBGAlpha (false, backgroundAlpha.duration + backgroundAlpha.delay));
		}
	}

	private IEnumerator SetActiveBGAlpha(bool isActive, float delay) {
		yield return new WaitForSeconds(delay);
		NGUITools.SetActive(backgroundAlpha.gameObject, isActive);
	}

	#endregion

}
