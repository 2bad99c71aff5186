/*
 * Builds the jackpot winner text and avatar, then queues this popup with the window manager for
 * display.
 */
using UnityEngine;

public class JackpotWinnerPopup : MonoBehaviour
{
	public UILabel jackpotWinnerLabel;
	public UISprite jackpotWinnerAvatarSprite;
	
	public void SetupAndShow(string playerName, string clubName, string message, int avatarId)
	{
		jackpotWinnerLabel.text = playerName + " ";
		// With an empty club name the label holds the player name, a space, then a new line with
		// the localized won text, the message and an exclamation mark.
		if (clubName != string.Empty)
		{
			jackpotWinnerLabel.text += Localization.Localize("jackpot_club") + "\n" + clubName;
		}
		jackpotWinnerLabel.text += "\n" + Localization.Localize("jackpot_won") + " " + message + "!";

        // connectionless pops have to have the theme avatar atlas.
        if (GameColorTheme.currentGameColorTheme.avatarsAtlas) jackpotWinnerAvatarSprite.atlas.replacement = GameColorTheme.currentGameColorTheme.avatarsAtlas;
        // An avatarId of -1 keeps whatever sprite is already set.
        if (avatarId != -1 && jackpotWinnerAvatarSprite.atlas.spriteList.Count > 0) jackpotWinnerAvatarSprite.spriteName = jackpotWinnerAvatarSprite.atlas.spriteList[avatarId].name;

		AbstractWindowsManager.Instance.AddToQueue(gameObject);
	}
}
