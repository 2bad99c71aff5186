using UnityEngine;

/// <summary>
/// Shows the credits won on the last spin.
/// </summary>
public class LastWinLabel : MonoSingleton<LastWinLabel>
{
	public UILabel lastWinLabel;

	public void UpdateLastWin(decimal amount)
	{
		lastWinLabel.text = amount.ToString(Game.numberFormat);
	}
}
