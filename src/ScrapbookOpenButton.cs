/*
 * Opens the scrapbook scene from a button. A click disables the button's collider and checks that
 * a current scrapbook exists and that its image is in the local cache. It then posts
 * OnOtherLevelLoadingSoon and loads the scene 0.8 seconds later, storing the previous scene name
 * in Game.lastSceneLoaded. Each failure path shows an error popup and re-enables the collider so
 * the player can try again.
 */
using UnityEngine;
using pririto.net;

public class ScrapbookOpenButton : MonoBehaviour {

	public const string ASSET_PATH = "system/scrapbooks/";
	public const string FILE_EXTENSTION = ".png";
	public const string FILE_VERSION = "0";
	

    private const string sceneName = "ScrapbookScene";
	private string currentScrap = string.Empty;	
	private ImageRequest _imageRequest;

    private int completionValue = 0;

    private Collider buttonCollider;

	private void Awake() {
		buttonCollider = collider;
		buttonCollider.enabled = true;
	}

	public static string URL_ROOT { 
        get { return App.Config.GetServerURL() + "/"; }        
    }
	
	private void OnClick() {
		
		if (App.Player == null)
			return;
		
		// The collider is disabled before any check, so repeated clicks cannot start a second
		// load.
		buttonCollider.enabled = false;
		currentScrap = App.Player.Properties.GetCurrentScrapbook();
		
		if (currentScrap != null && currentScrap != string.Empty) {
			string path = currentScrap + "v0.png";
			string url = Scrapbook.URL_ROOT + "scrapbooks/" + currentScrap + FILE_EXTENSTION;
			_imageRequest = new ImageRequest(url, path, null, false, false, true);
			
			if (!ImageRequest.ImageInLocal(path)) {
				ErrorPopup.ShowErrorPopup("Connection Failed!", "\nConnection is required\n to download Scrapbooks.\nPlease reconnect to internet.", true);
				buttonCollider.enabled = true;
				return;
			}

            NotificationCenter.DefaultCenter.PostNotification(this, "OnOtherLevelLoadingSoon");
			// Drops any earlier pending load so that only one LoadDelayed runs.
			CancelInvoke();
			Invoke("LoadDelayed",0.8f);

			
		}
		else //si retorna texto vacio
		{
			Debug.Log ("GetCurrentScrapbook() = null");
			ErrorPopup.ShowErrorPopup("Error", "No scrapbook available.", true);
			buttonCollider.enabled = true;
			return;
		}						
	}
	
	private void LoadDelayed() {
		Game.lastSceneLoaded = Application.loadedLevelName;
		SLCWrapper.LoadLevel(sceneName);

    }
}
