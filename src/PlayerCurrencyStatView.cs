using UnityEngine;

/// <summary>
/// Shows the player's credits; while held, the shown value stays as it is.
/// </summary>
public class PlayerCurrencyStatView : MonoBehaviour
{
	public UILabel creditsLabel;

	private bool holding;

	void Update()
	{
		if (!holding)
		{
			creditsLabel.text = App.Player.credits.ToString(Game.numberFormat);
		}
	}

	public void HoldDisplayValue(bool hold)
	{
		holding = hold;
	}
}
