/*
 * A singleton that shows one tutorial hint at a time over the slot UI. It lifts a target button
 * onto its own panel in front of a backdrop, shows the matching TutorialAnimationHandle, and
 * closes on a tap or a bet selection. QueWindow queues hints: change-bet after at least seven
 * qualifying spins without a bet change, and store after the store closes once StoreTutorialFocus
 * allows it. It then opens the TutorialWindowHandle window, whose enable calls ShowQueued.
 * isFocused, objectInFocus, targetParent and activeGroup carry the state from Focus to the close
 * animation, which plays reverse tweens and particles, then uses timed Invoke calls to hide the
 * group and panel and post "OnTutorialComplete".
 */
using UnityEngine;
using System.Collections;

public class UITutorialManager : MonoSingleton<UITutorialManager> {

	#region Public Variables

	public enum E_TYPE {
		NONE,
		CHANGEBET,
		MAXBET,
		STORE
	}

	public GameObject storeButton;
	public TutorialAnimationHandle storeButtonTutorial;
	
	public GameObject changeBetButton;
	public TutorialAnimationHandle changeBetTutorial;
	
	public GameObject maxBetButton;
	public TutorialAnimationHandle maxBetTutorial;

	public ParticleSystem phaser;
	public ParticleSystem lightPhaser;
	
	public TweenAlpha tweenAlphaBG;
	public BoxCollider windowBoxCollider;
	public UIPanel panel;

	public bool IsFocused {
		get {
			return isFocused;
		}
	}

	#endregion
	
	#region Private Variables
	
	private bool isAnimated;
	private float mTime;
	private Transform targetParent;
	private GameObject objectInFocus;
	private TutorialAnimationHandle activeGroup;
	private int spinsWithoutBetChange = 0;
	/// <summary>
	/// The last bet level seen; a change resets the spin counter.
	/// </summary>
	private decimal previousBetChange = 0;

	private E_TYPE queuedTutorial = E_TYPE.NONE;

	#endregion
	
	#region Consts & Statics
	
	/// <summary>
	/// The number of seconds after focusing during which taps are ignored; Update counts mTime down
	/// from this value.
	/// </summary>
	private float cancelTime = 2f;
	private Vector3 orignialPosition = Vector3.zero;

	private int totalSpinsWithoutBetChange = 7;

	private Vector3 colliderBoundsPos = new Vector3(0f, 0f, 15f);
	private Vector3 colliderBoundsNeg = new Vector3(0f, 0f, -100f);

	private const string CHANGEBETTUTORIAL_KEY = "CHANGEBETTUTORIAL";
	/// <summary>
	/// A copy of the saved flag read in Awake, so OnSpinEnded does not read PlayerPrefs on every
	/// spin.
	/// </summary>
	private bool hasShownChangeBetMessage = false;
	private bool isFocused = false;
	private bool isInitialized = false;

	/// <summary>
	/// Set by StoreTutorialFocus after its release and used up once in OnStoreClose.
	/// </summary>
	public static bool canShowStoreCloseTutorial = false;

	private bool HasShownChangeBetMessage {
		get {
			return PlayerPrefs.GetInt(CHANGEBETTUTORIAL_KEY, 0) < 1 ? false : true;
		}
		set {
			PlayerPrefs.SetInt(CHANGEBETTUTORIAL_KEY, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region Properties

	public E_TYPE QueuedTutorial {
		get {
			return queuedTutorial;
		}
	}

	#endregion
	
	#region Unity Functions
	
	void Awake() {
		hasShownChangeBetMessage = HasShownChangeBetMessage;
		UIEventListener.Get(windowBoxCollider.gameObject).onClick += OnClick;
		previousBetChange = SlotsEngine.Instance.betLevelSelection;
		AddNotificationObservers ();
		// The buttons are searched for here and again on the first Update, so buttons created
		// after this Awake are still found.
		FindMissingConnections();
	}
	
	// Update is called once per frame
	void Update () {
		if (!isInitialized) {
			isInitialized = true;
			FindMissingConnections();
		}

		if (isAnimated) {
			mTime -= Time.deltaTime;
			
			if (mTime <= 0) {
				isAnimated = false;
			}
		}
	}
	
	#endregion

	void OnClick(GameObject sender) {
		// Taps cannot close the change-bet hint; it closes through the bet popup instead.
		if (!isAnimated && activeGroup != changeBetTutorial) {
			PlayCloseAnimation();
		}
	}

	void OnStoreClose () {
		if (canShowStoreCloseTutorial) {
			canShowStoreCloseTutorial = false;
			QueWindow (E_TYPE.STORE);
		}
	}

	void OnSpinEnded () {
		if (!hasShownChangeBetMessage) {
			// Only normal spins with no pending follow-up token are counted.
			if(SlotsEngine.Instance.machine.spinType == SlotMachine.SpinType.NORMAL && SlotsEngine.Instance.machine.NextToken() == SlotMachine.SpinType.NONE){
				spinsWithoutBetChange++;
			}
			
			// The reset runs after counting, so a spin that changed the bet leaves the counter at
			// 0.
			if (previousBetChange != SlotsEngine.Instance.betLevelSelection) {
				spinsWithoutBetChange = 0;
				previousBetChange = SlotsEngine.Instance.betLevelSelection;
			} 
			

			// The hint needs at least seven counted spins, more than one bet, a bet below the
			// highest one, no triggered feature, an unlocked bet and a machine other than
			// Werewolf. The flag is saved first, so the hint is never queued again.
			if (spinsWithoutBetChange >= totalSpinsWithoutBetChange && Economy.getBetCount() > 1 && previousBetChange < Economy.getBet(Economy.getBetCount() - 1) &&
			    !SlotsEngine.Instance.machine.freespinFeatureTriggered && !SlotsEngine.Instance.machine.minigameFeatureTriggered && SlotsEngine.Instance.machine.NextToken() == SlotMachine.SpinType.NONE 
			    && SlotsEngine.Instance.machine.spinType == SlotMachine.SpinType.NORMAL && !SlotsEngine.Instance.betSelectionLocked && SlotsEngine.Instance.machine.type != SlotMachine.MachineType.Werewolf) {
				hasShownChangeBetMessage = true;
				HasShownChangeBetMessage = true;
				QueWindow (E_TYPE.CHANGEBET);
			}
		}
	}

	void OnBetSelectionChange () {
		OnItemPressed (null);
	}

	void ForceCloseChangeBetTut () {
		OnItemPressed (null);
	}

	void OnItemPressed (string item) {
		// Reactivates the hint that BetButtonClick hid when the popup opened.
		changeBetTutorial.HideUI (true);
		PlayCloseAnimation();
		RegisterBetPopup (false);
	}

	void BetButtonClick (GameObject sender) {
		changeBetTutorial.HideUI (false);
	}

	void AddNotificationObservers () {
		NotificationCenter.DefaultCenter.AddObserver (this, "OnSpinEnded");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnStoreClose");
	}

	void RegisterBetPopup (bool register) {
		if (register) {
			UIEventListener.Get (BetPopupList.Instance.gameObject).onClick += BetButtonClick;
			BetPopupList.Instance.betPopupList.onItemPressed += OnItemPressed;
			NotificationCenter.DefaultCenter.AddObserver (this, "OnBetSelectionChange");
		} else {
			BetPopupList.Instance.betPopupList.onItemPressed -= OnItemPressed;
			UIEventListener.Get (BetPopupList.Instance.gameObject).onClick -= BetButtonClick;
			StartCoroutine(DelayedUnregister());
		}
	}

	IEnumerator DelayedUnregister () {
		yield return new WaitForEndOfFrame ();
		NotificationCenter.DefaultCenter.RemoveObserver (this, "OnBetSelectionChange");
	}

	public void QueWindow (E_TYPE tutorialType) {
		queuedTutorial = tutorialType;


		// The type stays queued even when no hint exists for it; the window just isn't opened.
		if (GetTutorialBasedOnType (queuedTutorial) == null) {
			Debug.LogError("[Tutorial Manager] No Tutorial listed for " + tutorialType.ToString () + ". Continuing without tutorial");
			return;
		}

		// Enabling this window leads to TutorialWindowHandle.OnEnable, which calls ShowQueued.
		ConnectionlessPopupManager.EnableWindow<TutorialWindowHandle>(0, true);
	}

	public void ShowQueued () {
		switch (queuedTutorial) {
		case E_TYPE.CHANGEBET: FocusBetButton();	break;
		case E_TYPE.MAXBET: 	FocusMaxBet();	break;
		case E_TYPE.STORE: 		FocusStoreButton();	break;
		default: return;
		}
		// This runs after any of the three focus calls, even one that returned early.
		ButtonAutoSpin.Instance.CancelAutoSpin ();
	}

	public TutorialAnimationHandle GetTutorialBasedOnType (E_TYPE type) {
		switch (type) {
		case E_TYPE.CHANGEBET: return changeBetTutorial;
		case E_TYPE.MAXBET: return maxBetTutorial;
		case E_TYPE.STORE: return storeButtonTutorial;
		default: return null;
		}
	}


	public void FocusStoreButton() {
		Focus(storeButton, storeButtonTutorial);
	}
	
	public void FocusMaxBet() {
		Focus(maxBetButton, maxBetTutorial);
	}
	
	public void FocusBetButton() {
		Focus(changeBetButton, changeBetTutorial);
		// Selecting a bet, or the selection-change notification, now closes this hint through
		// OnItemPressed.
		RegisterBetPopup (true);
	}
	
	private void Focus(GameObject objectToFocus, TutorialAnimationHandle objectGroup) {
		if (SlotsApp.getGame() == SlotsApp.GameNames.SlotsHeaven)
			return;
		if (!enabled) {
			Debug.LogError("Tutorial manager component is not enabled. Please make sure that this is intended.");
			return;
		}
		// Only one hint is shown at a time; a second request is ignored.
		if (isFocused) {
			Debug.Log("A tutorial object is already in focus");
			return;
		}
		isFocused = true;
		
		objectInFocus = objectToFocus;
		
		SetFocus(objectToFocus);
		
		activeGroup = objectGroup;
		
		SetActive(true);
		SetActiveGroup(true);
		
		mTime = cancelTime;
		isAnimated = true;
	}
	
	private void SetFocus(GameObject go) {
		if (go == null) return;
		
		// The position and parent are saved so UnFocus can put the button back.
		orignialPosition = go.transform.localPosition;
		targetParent = go.transform.parent.transform;
		go.transform.parent = panel.transform;
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -1300f);

		
		RedrawWidget(go);
	}
	
	
	private void UnFocus(GameObject go) {
		// A hint whose button was not found was still focused, so it is released here too.
		if (go == null) { isFocused = false; return; }
		if (!isFocused) {
			Debug.Log("Tutorial object is already out of focus");
			return;
		}
		isFocused = false;
		go.transform.parent = targetParent;
		go.transform.localPosition = orignialPosition;
		
		targetParent = null;
		
		RedrawWidget(go);

	}
	
	private void RedrawWidget(GameObject go) {
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget> (true);
		
		foreach (UIWidget widget in widgets) {
			widget.ParentHasChanged();
			widget.MarkAsChanged();
		}
		
	}
	
	
	#region Active Handles
	
	private void SetActive (bool isActive) {
		NGUITools.SetActive(panel.gameObject, isActive);

		windowBoxCollider.enabled = true;
		if (activeGroup == storeButtonTutorial) {
			//make sure normal windows can still be closed with tap as they are only above the store
			windowBoxCollider.center = new Vector3(0f, 0f, -200f);
		}
		else {
			//reset box collider to standard pos
			windowBoxCollider.center = new Vector3(0f, 0f, 15f);
		}
	}
	
	private void SetActiveGroup(bool isActive) {
		NGUITools.SetActive(activeGroup.gameObject, isActive);
	}
	
	private void HideActive() {
		SetActive(false);
		// TutorialWindowHandle hides its window when it receives this notification.
		NotificationCenter.DefaultCenter.PostNotification (this, "OnTutorialComplete");
	}
	
	private void HideActiveGroup() {
		SetActiveGroup(false);
	}
	
	#endregion
	
	#region Animation
	
	private void PlayCloseAnimation() {
		// The collider is disabled first, so another tap cannot start the close again.
		windowBoxCollider.enabled = false;
		
		UnFocus(objectInFocus);
		// Cancels the hide calls still pending from an earlier close, so they cannot hide the new
		// group early.
		CancelInvoke();
		
		phaser.transform.position = new Vector3(activeGroup.windowCenterNode.position.x, activeGroup.windowCenterNode.position.y, phaser.transform.position.z);
		activeGroup.PlayAll(false);
		phaser.Play();
		tweenAlphaBG.Play(false);
		ParticlePhaseOut();
	}
	
	private void ParticlePhaseOut() {
		// These times use the delay that PlayAll(false) just set. Example: duration 0.5 and delay
		// 0.3 flash at 1.0 s and hide at 1.2 s.
		Invoke("yieldLightPhase", (activeGroup.starPosition.duration + activeGroup.starPosition.delay + 0.2f));
		Invoke("HideActiveGroup", (activeGroup.starPosition.duration + activeGroup.starPosition.delay + 0.4f));
		Invoke("HideActive", (activeGroup.starPosition.duration + activeGroup.starPosition.delay + 0.4f));
	}

	void yieldLightPhase () {
		lightPhaser.transform.position = new Vector3(activeGroup.starPosition.transform.position.x, activeGroup.starPosition.transform.position.y, lightPhaser.transform.position.z);
		lightPhaser.Play ();
	}
	
	#endregion
	
	#region Components Connections
	
	private void FindMissingConnections() {
		
		// Each button found is also made the anchor of its hint.
		if (!storeButton) {
			ButtonOpenStore tempStore = FindObjectOfType<ButtonOpenStore> ();
			
			if (tempStore) {
				storeButton = tempStore.gameObject;
				storeButtonTutorial.AnchorToTransform(tempStore.transform);
			} else {
				Debug.LogError ("UITutorialManager did not find store button", gameObject);
			}
		}
		
		
		if (!changeBetButton) {
			BetPopupList tempBetButton = FindObjectOfType<BetPopupList> ();
			
			if (tempBetButton) {
				changeBetButton = tempBetButton.gameObject;
				changeBetTutorial.AnchorToTransform(tempBetButton.transform);
			} else {
				Debug.LogError ("UITutorialManager did not find change bet button", gameObject);
			}
		}
		
		
		// In these two games maxBetButton is never searched for and keeps its inspector value.
		if (!maxBetButton && SlotsApp.getGame() != SlotsApp.GameNames.PresidentObamaSlots && SlotsApp.getGame() != SlotsApp.GameNames.SlotsHeaven) {
			MaxBetButton tempMaxButton = FindObjectOfType<MaxBetButton> ();
			
			if (tempMaxButton) {
				maxBetButton = tempMaxButton.gameObject;
				maxBetTutorial.AnchorToTransform(tempMaxButton.transform);
			} else {
				Debug.LogError ("UITutorialManager did not find Max Bet button", gameObject);
			}
		}
	}

	#endregion
}
