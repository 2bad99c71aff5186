/*
 * Shows a value from SlotsApp.Data in this object's UILabel, refreshing on enable, on Refresh and
 * on each OnDataReady post. Afterwards it sends the callWhenFinished message to eventReceiver, or
 * to this object when none is set.
 */
using UnityEngine;
using pririto.storage;

public class BSlotsDataBind : MonoBehaviour 
{
	public string key;
	public string index;
	public string innerIndex;
	
	public GameObject eventReceiver;
	public string callWhenFinished;
	
	private void Awake () 
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
	}
	
	private void OnEnable () 
	{
		bindData();
	}
	
	public void Refresh () 
	{
		bindData();
	}
	
	private void OnDataReady () 
	{
		bindData();
	}
	
	private void bindData() 
	{
		// Until the data handler exists nothing is written, and the next OnDataReady post retries.
		if (SlotsApp.Data == null) 
		{
			return;
		}
		
		string valueToShow = SlotsApp.Data.getDataForKey(key, index, innerIndex);
		
		UILabel label = gameObject.GetComponent<UILabel>();
		label.text = valueToShow;
		
		GameObject receiver = (eventReceiver != null) ? eventReceiver : this.gameObject;
		if (!string.IsNullOrEmpty(callWhenFinished)) 
		{
			receiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void Update () 
	{
	}
}
