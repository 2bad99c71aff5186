using UnityEngine;

public class CouponsButton : MonoBehaviour {

	public GameObject amountLabel;
	public UILabel titleLabel;
	public bool hideWhenZeroCoupons = true;

	/// <summary>
	/// Starts at -1 so the first count, even zero, always differs and triggers repositioning.
	/// </summary>
	private int previousValue = -1;
	private int frameSkipper;
	private Transform[] children;
	private bool dataReady;

	private void Awake () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
		// Children are captured once in Awake; children added later are never shown or hidden by
		// this component.
		children = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			children[i] = transform.GetChild(i);
		}

		// Runs before data is ready; it returns early if there is no player yet.
		UpdateCounter();

		if (!hideWhenZeroCoupons) {
			return;
		}

		// Children stay hidden until OnDataReady arrives, but only when hiding on zero is enabled.
		if (!dataReady) {
			setActiveChildren(false);
		}
	}

	public void OnDataReady () {
		dataReady = true;
		UpdateCounter();
	}

	public void UpdateCounter() {
		if (App.Player == null) {
			return;
		}
		if (App.Player.coupons != null) {
			int count = App.Player.coupons.Count;
			if (count != 0) {
				// We have one or more coupons available.
				setActiveChildren(true);

				amountLabel.GetComponent<UILabel>().text = count.ToString();
				// The number badge is toggled only when the count changes, not on every refresh.
				if (count != previousValue) {
					repositionButton(true);
				}
				previousValue = count;
			} else {
				// We have zero coupons
				amountLabel.GetComponent<UILabel>().text = string.Empty;
				if (count != previousValue) {
					repositionButton(false);
				}
				previousValue = count;

				// With hiding disabled the button stays visible with an empty count label and no badge.
				if (hideWhenZeroCoupons) {
					setActiveChildren(false);
				} else {
					setActiveChildren(true);
					repositionButton(false);
				}
			}
		} else {
			Debug.LogError("Coupons = null?");
		}
	}

	//This is done since the gear shadow was throwing off when the label of coupons was active vs when not active
	private void repositionButton(bool show) {
		if (show) {
			NGUITools.SetActive(transform.FindChild("numberBG").gameObject, show);
		} else {
			NGUITools.SetActive(transform.FindChild("numberBG").gameObject, show);
		}
	}

	private void setActiveChildren(bool state) {
		// Children are toggled only after the coupons feature is unlocked; before that their state
		// is left as it is.
		if (FeatureLocker.IsFeatureUnlocked("COUPONS", 6)) {
			for (int i = 0; i < children.Length; i++) {
				NGUITools.SetActive(children[i].gameObject, state);
			}
		}
	}
}
