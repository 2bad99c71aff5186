/*
 * Builds the store's tabs at start. It clears any existing tab buttons and contents, then creates
 * one button and one contents panel per configured purchase type not listed in hideInStore.
 * Switching goes through onTabButtonClicked, which defers to a coroutine that marks only the
 * sender tab active and shows creditTabActivePartners only while the credits tab is selected.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class StoreTabs : MonoBehaviour {

	public StoreTabButton tabButtonPrefab;
	public StoreTabContents tabContentsPrefab;
	[SerializeField]
	public List<Consumable> hideInStore;
	
	public UIGrid tabButtonsGrid;
	public Transform tabContentsRoot;

	[SerializeField] GameObject[] creditTabActivePartners;

	StoreTabButton[] tabButtons;
	
	void Start () {

		//Initialize all the tabs only once.
		foreach (Transform tabContent in tabContentsRoot) {
			Destroy(tabContent.gameObject);
		}
		foreach (Transform tabButton in tabButtonsGrid.transform) {
			Destroy(tabButton.gameObject);
		}

		if (StoreController.LogDebug) {
			foreach(Consumable c in App.StoreConfig.availablePurchases) {
				Debug.Log("CONFIG - " + c);
			}
		}
		
		CreateTabs(App.StoreConfig.availablePurchases);
	}

	private void CreateTabs(Consumable[] data) {
		// Sized to the full config, so a hidden type leaves a null slot at its index. The loops
		// below skip nulls for that reason.
		tabButtons = new StoreTabButton[data.Length];
		for (int i = 0; i < data.Length; i++) {
			var currencyType = data[i];

			if(hideInStore.Contains(currencyType)) {
				continue;
			}

			var tabButtonObject = NGUITools.AddChild(this.tabButtonsGrid.gameObject, this.tabButtonPrefab.gameObject);
			var tabContentsObject = NGUITools.AddChild(this.tabContentsRoot.gameObject, this.tabContentsPrefab.gameObject);
			tabButtons[i] = tabButtonObject.GetComponent<StoreTabButton>();
			tabButtons[i].name = i + " - " + data[i];
			tabButtons[i].SetSprite(currencyType);
			tabButtons[i].SetTabContents(tabContentsObject.transform);
			UIEventListener.Get(tabButtons[i].gameObject).onClick += onTabButtonClicked;
			StoreTabContents tabContents = tabContentsObject.GetComponent<StoreTabContents>();
			tabContents.Setup(currencyType);
			// Only the first config entry starts active, and every other panel is created
			// inactive.
			if (i == 0) {
				tabButtons[i].ActivateTab(true);
			} else {
				NGUITools.SetActive(tabContentsObject.gameObject, false);
			}
		}
		this.tabButtonsGrid.Reposition(false);
	}

	public void SwitchToTab(Consumable selection) {
		if (null == tabButtons || tabButtons.Length < 0) {
			return;
		}

		foreach (StoreTabButton tab in tabButtons) {
			if (null == tab) {
				continue;
			}
			// Selects every tab whose currency matches by reusing the click handler.
			if (tab.tabCurrency == selection) {
				onTabButtonClicked(tab.gameObject);
			}
		}
	}

	private void onTabButtonClicked(GameObject sender) {
		StartCoroutine(switchToTab(sender));
	}

	private IEnumerator switchToTab (GameObject sender) {
		// The switch is applied at the end of the current frame rather than inside the click call.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < tabButtons.Length; i++) {
			if (null == tabButtons[i]) {
				continue;
			}
			tabButtons[i].ActivateTab(sender == tabButtons[i].gameObject ? true : false);
		}

		StoreTabButton senderTab = sender.GetComponent<StoreTabButton>();
		if (null != senderTab) {
			foreach (GameObject go in creditTabActivePartners) {
				NGUITools.SetActive(go, senderTab.tabCurrency == Consumable.credits);
			}
		}
	}
	
	private void PickRandomTab() {
        // The integer overload of Range excludes its maximum, so the index stays within
        // tabButtons.
        int randomIndex = UnityEngine.Random.Range(0, this.tabButtons.Length);
        tabButtons[randomIndex].gameObject.SendMessage("OnClick");
	}

	public void RefreshTabContents() {
		// Passing true includes inactive panels, so hidden tabs are refreshed too.
		StoreTabContents[] tabs = tabContentsRoot.GetComponentsInChildren<StoreTabContents>(true);
		foreach (StoreTabContents tab in tabs) {
			tab.Refresh();
		}
	}

}
