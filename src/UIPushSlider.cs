/*
 * A toggle row for one local-notification category, driven by a slider that is either 0 for off or
 * 1 for on. The first OnSliderChange only loads every sibling slider's value from the plugin's
 * enabled state; later changes enable or disable that category in LocalNotificationsPlugin and
 * switch the light to match. The ALL row also pushes its value to every slider built by the parent
 * PushNotificationSliders, whose SliderList it indexes by pushList position.
 */
using UnityEngine;
using pririto.plugins;

public class UIPushSlider : MonoBehaviour {	
	public UILabel name;
	public UISlider slider;
	public GameObject light;
	public PushNotificationSliders.UI_PUSH_TYPE type;

	/// <summary>
	/// Looked up lazily on this object's parent, which must carry the PushNotificationSliders
	/// component.
	/// </summary>
	PushNotificationSliders PNS;
	/// <summary>
	/// Stays false until the first slider change, which loads the stored settings instead of
	/// applying one.
	/// </summary>
	bool isReady = false;

	public void OnPress() {
		// Any value below 1 flips to 1, and 1 flips to 0.
		slider.sliderValue = slider.sliderValue < 1.0f ? 1.0f : 0.0f;
	}
	
	public void SetParams( string labelName, PushNotificationSliders.UI_PUSH_TYPE eType) {
		type = eType;
		name.text = labelName;
	}
	
	public void OnSliderChange() {
		if( !isReady ) {
			isReady = true;
			InitializeAllSliders();
			return;
		}
		// Only a full 1.0 counts as on; a value such as 0.7 counts as off.
		bool toggle = slider.sliderValue < 1.0f ? false : true;
		
		switch (type) {
		case PushNotificationSliders.UI_PUSH_TYPE.ALL:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotifications();
			} else {
				LocalNotificationsPlugin.DisableNotifications();
			}
			// The ALL row sets every listed slider to its own value.
			SetAllSliderValues(slider.sliderValue);
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.BONUS_CREDITS:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotification(NotificationType.BONUS_CREDITS);
			} else {
				LocalNotificationsPlugin.DisableNotification(NotificationType.BONUS_CREDITS);
			}
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.BRIBE_CYCLE:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotification(NotificationType.BRIBE_CYCLE);
			} else {
				LocalNotificationsPlugin.DisableNotification(NotificationType.BRIBE_CYCLE);
			}
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.COUPON_EXPIRATION:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotification(NotificationType.COUPON_EXPIRATION);
			} else {
				LocalNotificationsPlugin.DisableNotification(NotificationType.COUPON_EXPIRATION);
			}
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.EGG_HATCH:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotification(NotificationType.EGG_HATCH);
			} else {
				LocalNotificationsPlugin.DisableNotification(NotificationType.EGG_HATCH);
			}
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.NEW_SCRAPBOOK:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotification(NotificationType.NEW_SCRAPBOOK);
			} else {
				LocalNotificationsPlugin.DisableNotification(NotificationType.NEW_SCRAPBOOK);
			}
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.HAPPY_HOUR:
			if( toggle ) {
				LocalNotificationsPlugin.EnableNotification(NotificationType.HAPPY_HOUR);
			} else {
				LocalNotificationsPlugin.DisableNotification(NotificationType.HAPPY_HOUR);
			}
			break;
		default :
			break;
		}
		
		// The light mirrors the on state for every type, including any the switch does not handle.
		light.SetActive( toggle );
	}
	
	void SetAllSliderValues( float val ) {
		if( PNS == null ) {
			PNS = transform.parent.GetComponent<PushNotificationSliders>();
		}
		
		// When no sliders have been created yet, nothing is changed.
		if( PNS.SliderList.Count > 0 ) {
			for( int i = 0; i < PNS.pushList.Count; ++i ) {
				PNS.SliderList[i].slider.sliderValue = val;
			}
		}
	}
	
	void InitializeAllSliders() {
		if( PNS == null ) {
			PNS = transform.parent.GetComponent<PushNotificationSliders>();
		}
		
		if( PNS.SliderList.Count > 0 ) {
			for( int i = 0; i < PNS.pushList.Count; ++i ) {
				// Each slider is set to 1 or 0 depending on whether the plugin reports its
				// category as enabled.
				PNS.SliderList[i].slider.sliderValue = LocalNotificationsPlugin.IsNotificationEnabled( GetTypeOfSlider (PNS.SliderList[i]) ) ? 1.0f : 0.0f;
			}
		}
	}
	
	NotificationType GetTypeOfSlider( UIPushSlider theSlider ) {
		// Types not matched below fall back to BONUS_CREDITS.
		NotificationType retVal = NotificationType.BONUS_CREDITS;
		switch (theSlider.type) {
		case PushNotificationSliders.UI_PUSH_TYPE.ALL:
			retVal = NotificationType.ALL;
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.BONUS_CREDITS:
			retVal = NotificationType.BONUS_CREDITS;
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.BRIBE_CYCLE:
			retVal = NotificationType.BRIBE_CYCLE;
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.COUPON_EXPIRATION:
			retVal = NotificationType.COUPON_EXPIRATION;
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.EGG_HATCH:
			retVal = NotificationType.EGG_HATCH;
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.NEW_SCRAPBOOK:
			retVal = NotificationType.NEW_SCRAPBOOK;
			break;
		case PushNotificationSliders.UI_PUSH_TYPE.HAPPY_HOUR:
			retVal = NotificationType.HAPPY_HOUR;
			break;
		default :
			
			break;
		}
		return retVal;
	}
}
