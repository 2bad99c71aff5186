using UnityEngine;

/* 
* This script controls whether or not the Pinterest/Facebook popup will show.
*/
public class ViralPopupPopper : MonoBehaviour
{
	void Start()
	{
		// This is here because once OnDataReady has fired, CheckVirals can be called to see
		// if a popup should appear.
		NotificationCenter.DefaultCenter.AddObserver(this, Kernel.Notifications.OnDataReady);
	}
	
	void OnDataReady()
	{
		// Our storage AKA PlayerPrefs becomes only readable on data ready.
		CancelInvoke();
		// CancelInvoke first so repeated data-ready events leave only one pending check, run five
		// seconds later.
		Invoke("CheckVirals", 5f);
	}
	
	void CheckVirals() 
	{
		// Facebook is offered at most once, because the counter is set to 1 after showing.
		if( FeatureLocker.IsFeatureUnlocked( "FACEBOOK" ) && FacebookPlugin.CanShareDialog() && PlayerPrefs.GetInt("TimesShownFacebookViral", 0) < 1 )
		{
			ShareViralPopup.Mode = "facebook";
			ConnectionlessPopupManager.EnableWindow<ShareViralPopup>( Priority.High, true );
			PlayerPrefs.SetInt("LevelShownFacebookViral", App.Player.level );
			PlayerPrefs.SetInt("TimesShownFacebookViral", 1 );
			PlayerPrefs.Save();
		}
		else
		{
			// Pinterest waits until the player level is at least the one recorded when Facebook
			// was shown; with no record it uses the Pinterest feature level.
			int pinterestLevel = PlayerPrefs.GetInt( "LevelShownFacebookViral", FeatureLocker.Instance.getFeatureLevel( "PINTEREST" ) );
			if( App.Player.level >= pinterestLevel && PinterestPlugin.CanPinIt() && PlayerPrefs.GetInt("TimesShownPinterestViral", 0) < 1 )
			{
				ShareViralPopup.Mode = "pinterest";
				ConnectionlessPopupManager.EnableWindow<ShareViralPopup>( Priority.High, true );
				PlayerPrefs.SetInt("TimesShownPinterestViral", 1 );
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Editor-only keys: Y opens the Pinterest popup and M grants 100 credits with a receipt.
	/// </summary>
	void Update() {
		// For testing purposes
		if( Application.isEditor && Input.GetKeyUp(KeyCode.Y) ) {
			ShareViralPopup.Mode = "pinterest";
			ConnectionlessPopupManager.EnableWindow<ShareViralPopup>( Priority.Blocking, true );
		}

		// For testing purposes
		if( Application.isEditor && Input.GetKeyUp(KeyCode.M) ) {
			App.Player.AddCredits(100);
			ItemsGrantedWindow.Show(Localization.Localize("YOU_HAVE_EARNED"), 100, 0);
		}
	}
}
