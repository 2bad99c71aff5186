/*
 * Listens for server messages and, for those whose type is jackpot, fills in and shows the winner
 * popup with the player, club, message and avatar taken from the notification data.
 */
using UnityEngine;

public class JackpotNotificationManager : MonoBehaviour 
{
	void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "MessageFromServer");
	}

    private JackpotWinnerPopup _jackpotWinnerPopup = null;
    public JackpotWinnerPopup jackpotWinnerPopup
    {
        get
        {
            // The popup window is fetched once and reused for later messages.
            if (_jackpotWinnerPopup == null)
            {
                _jackpotWinnerPopup = ConnectionlessPopupManager.GetWindow<JackpotWinnerPopup>();
            }
            return _jackpotWinnerPopup;
        }
    }
	
	/// if a jackpot notification is received then we show the popup.
	public void MessageFromServer(Notification note)
	{
		if ((string)note.data["MessageType"] != "jackpot")
		{
			return;
		}
		
		jackpotWinnerPopup.SetupAndShow(
			(string)note.data["PlayerName"], 
			(string)note.data["ClubName"], 
			(string)note.data["Message"], 
			(int)note.data["AvatarId"]);
	}
}
