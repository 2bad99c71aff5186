/*
 * Keeps the sibling UIJackpot hidden while high-roller mode is on and shown otherwise, reapplying
 * that state on Awake, OnEnable and Start, and on each OnHighRollerChange notification it
 * subscribes to in Start.
 */
using UnityEngine;

[RequireComponent(typeof(UIJackpot))]
public class HideUIJackpotIfHighRoller : MonoBehaviour 
{
	private UIJackpot uiJackpot;
	
	private UIJackpot UiJackpot
	{
		get
		{
			if(null == uiJackpot) {
				uiJackpot = gameObject.GetComponent<UIJackpot>(); 
			}
			
			return uiJackpot;
		}
	}
	
	void OnEnable()
	{
		Show(!HighRollerManager.isEnabled, 0f);
	}
	
	void Awake() {
		Show(!HighRollerManager.isEnabled, 0f);
	}
	
	void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnHighRollerChange");
		Show(!HighRollerManager.isEnabled, 0f);
	}
	
	public void OnHighRollerChange()
	{
		Show(!HighRollerManager.isEnabled, 0f);
	}
	
	private void Show(bool state, float delay)
	{
		UiJackpot.Show(state, delay);
	}
}
