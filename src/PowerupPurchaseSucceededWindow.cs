/*
 * Shows the bought multiplier and, on the activate button, passes it to GameControlUI.
 */
using UnityEngine;

public class PowerupPurchaseSucceededWindow : MonoBehaviour
{
	public UILabel mutliplierLabel;
	public UIButton activateButton;
	public int multiplier = 2;

	void Start()
	{
		UIEventListener.Get(activateButton.gameObject).onClick += onActivateClicked;
	}

	public void SetPowerup(int mult)
	{
		multiplier = mult;
		// Label shows the value with an X suffix, for example "2X".
		mutliplierLabel.text = mult.ToString() + "X";
	}

	public void onActivateClicked(GameObject sender)
	{
		MonoSingleton<GameControlUI>.Instance.OnPowerUpMultiplierPressed(multiplier);
	}
}
