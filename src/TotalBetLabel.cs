/*
 * Shows the machine's current play price as the total bet, either shortened by MetricSystem or
 * formatted with Game.numberFormat. The label is refreshed on enable and once more in the first
 * LateUpdate. After setting the text, it lets an optional LimitIntLabelTextSize on the same object
 * resize the label.
 */
using UnityEngine;
using Com.EpixCode.Util.Events;

public class TotalBetLabel : MonoSingleton<TotalBetLabel> {
	public UILabel betLabel;
	LimitIntLabelTextSize LILT;
	bool initialized = false;
	public bool converToMetric = true;
	
	void Awake() {
		LILT = this.gameObject.GetComponent<LimitIntLabelTextSize>();
	}
	
	// <summary>
	// Update total bet amount from slot engine
	// </summary>
	void OnEnable() {
		UpdateTotalBet();
	}

	void LateUpdate() {
		if(! initialized) {
			initialized = true;
			UpdateTotalBet();
		}
	}
	
	public void UpdateTotalBet() {
		if (betLabel == null) {
			// A missing label is only warned about, and there is nothing left to update.
			Debug.LogWarning("TotalBetLabel.betLabel is null. This should be null in Main Scene");
		}
		else {
			betLabel.text = converToMetric ? MetricSystem.ConvertCurrencyToMetric(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.currentPlayPrice, 2, 0, 2, 10) : MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.currentPlayPrice.ToString( Game.numberFormat ); 
			
			if(LILT != null) {
				LILT.checkLabelDigits();
			}
		}
	}
}
