/*
 * Subscribes OnTabButtonClicked to the click events of every checkbox in tabsButtons when Start
 * runs.
 */
using UnityEngine;

public class TabsPanel : MonoBehaviour {

    public UICheckbox[] tabsButtons;

	// Use this for initialization
	public void Start () {
        for (int i = 0; i < tabsButtons.Length; i++)
        {
            UIEventListener.Get(tabsButtons[i].gameObject).onClick += OnTabButtonClicked;
        }
	}
	
    private void OnTabButtonClicked(GameObject sender)
    {

    }

}
