/*
 * Builds one UIPushSlider per pushList entry under the grid at Start, labels each with its type's
 * display name, and keeps them in SliderList in pushList order, which UIPushSlider relies on when
 * it walks both lists together.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushNotificationSliders : MonoBehaviour {
	
	public UIGrid grid;
	public GameObject prefab;
	public enum UI_PUSH_TYPE {
		ALL,
		BONUS_CREDITS,
		BRIBE_CYCLE,
		COUPON_EXPIRATION,
		EGG_HATCH,
		NEW_SCRAPBOOK,
		HAPPY_HOUR
	}
	
	public List<UI_PUSH_TYPE> pushList = new List<UI_PUSH_TYPE>();

	List<UIPushSlider> sliderList = new List<UIPushSlider>();

	public List<UIPushSlider>SliderList {
		get {
			return sliderList;
		}
	}
	void Start () {
		CreateSliders();
	}

	void CreateSliders() {
		// An empty pushList creates nothing and skips the grid layout.
		if( pushList.Count > 0 ) {
			for( int i = 0; i < pushList.Count; ++i ) {
				GameObject newObj = NGUITools.AddChild (grid.gameObject, prefab);
				UIPushSlider newSlider = newObj.GetComponent<UIPushSlider>();
				newSlider.SetParams( GetNameFromType(pushList[i]), pushList[i]);
				sliderList.Add(newSlider);
				
			}
			grid.Reposition();
		}
	}

	/// <summary>
	/// Any type not listed in the switch gets an empty string.
	/// </summary>
	public string GetNameFromType( UI_PUSH_TYPE type ) {
		string retVal = string.Empty;
		switch (type) {
		case UI_PUSH_TYPE.ALL:		retVal = "All"; break;
		case UI_PUSH_TYPE.BONUS_CREDITS:		retVal = "Bonus Credits"; break;
		case UI_PUSH_TYPE.BRIBE_CYCLE:		retVal = "Bribe Cycle"; break;
		case UI_PUSH_TYPE.COUPON_EXPIRATION:	retVal = "Coupon Expiration"; break;
		case UI_PUSH_TYPE.EGG_HATCH:	retVal = "Eggs"; break;
		case UI_PUSH_TYPE.HAPPY_HOUR:	retVal = "Happy Hour"; break;
		case UI_PUSH_TYPE.NEW_SCRAPBOOK:		retVal = "Scrapbook"; break;
		default :	break;
		}
		return retVal;
	}
}
