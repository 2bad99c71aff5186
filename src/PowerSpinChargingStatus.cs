using UnityEngine;

public class PowerSpinChargingStatus : MonoBehaviour
{
		public UILabel label;

		/// <summary>
		/// Text is set once per enable, not per frame, and the lines prompt outranks the bet
		/// prompt; the bet prompt follows SlotsEngine's charging rule.
		/// </summary>
		protected void OnEnable()
		{
				if (SlotsEngine.Instance.machine.lineLevelSelection < SlotsEngine.Instance.machine.numberOfLines)
				{
						label.text = "Use max lines to activate!";
				}else if (SlotsEngine.Instance.betLevelSelection <= 1 && SlotsEngine.Instance.machine.currentPlayPrice * 200 < App.Player.credits)
				{
						label.text = "Raise your bet to activate!";
				}else
				{	
						label.text = "Active - Spin to charge!";
				}

		}

		void Update()
		{
			
		}
}
