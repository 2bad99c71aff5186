using UnityEngine;
using System;
using System.IO;
using pririto.net;

/// <summary>
/// Share prompt for Facebook or Pinterest, chosen by the static Mode that is set before the window
/// is enabled.
/// </summary>
public class ShareViralPopup:MonoBehaviour {
	public static string Mode = "pinterest";
    /// <summary>
    /// Static state is shared by every instance; onImageLoaded fills it and Start reads it.
    /// </summary>
    static public bool imageSuccess = false;

    static private Texture2D _downloadTexture;
    
	public UITexture texture;
	public GameObject PinterestButton;
	public GameObject FacebookButton;
	public UILabel TextLabel;

	[SerializeField] private GameObject PinterestExplanation;
	[SerializeField] private GameObject FacebookExplanation;

	// To prevent the user from getting the reward if they did not complete
	private bool hasLaunched = false;
	// To store the screen orientation state we had when the window was shown
	private UISavedLayoutType savedLayout;

	private int AwardAmount
	{
		get{ 
			return Economy.pinterestAward;	
		}
	}

	void Start() {
        texture.mainTexture = _downloadTexture;
    }


	void OnEnable() {
		// In pinterest mode the window hides itself at once, so the pinterest branches below are
		// never reached on enable.
		if(Mode == "pinterest"){
			NGUITools.SetActive(gameObject, false);
			return;
		}
		NGUITools.SetActive(PinterestButton, Mode == "pinterest");
		NGUITools.SetActive(FacebookButton, Mode == "facebook");
		TextLabel.text = (Mode == "pinterest") ? Localization.Localize("share_and_get") + " " +  AwardAmount.ToString("#,##0") : Localization.Localize("share_with_friends");

		NGUITools.SetActive(PinterestExplanation, Mode == "pinterest");
		NGUITools.SetActive(FacebookExplanation, Mode == "facebook");
	}

    public static void Init()
    {
        ShareViralPopup window = ConnectionlessPopupManager.GetWindow<ShareViralPopup>();
        window.init();
    }

	public void init() { 
		// The tick count makes each request URL unique, so an older cached image is not reused.
		string url        = App.Config.GetServerURL() + App.Config.twitterViralImage + "&v=" + DateTime.UtcNow.Ticks;
        string webName    = "lol.png";
        ImageRequest ir = new ImageRequest(url, webName, onImageLoaded, false, false, true);
        string localPath = ir.PathToDownloadedImage;
        if (File.Exists(localPath)) {
            SlotsGameplayGoalSet.TwitterPathToImage = localPath;
        }

        // If the image hasn't been downloaded to local, continue with the download. 
        if (!ImageRequest.ImageInLocal(webName)) {
            return;
        }

        onImageLoaded(ir.imageTexture);
    }

    public void onImageLoaded(Texture2D t)
    {
        // A failed load leaves the previous texture and imageSuccess unchanged.
        if (t == null) {
            return;
        }
        
        _downloadTexture = t;
        imageSuccess = true;
    }

	void DoShare()
	{
		//Send request to buildLink and open Viral window
		if(Mode == "facebook"){
			FacebookPlugin.ShareDialog();
			NGUITools.SetActive(this.gameObject, false);
		}else if(Mode == "pinterest"){
			// The layout is saved before forcing portrait so closePopup can restore orientation
			// afterwards.
			savedLayout = UISavedLayoutsManager.currentLayoutType;

			string pinterestUrl = App.Config.GetServerURL() + App.Config.pinterestViralImage + "&v=" + DateTime.UtcNow.Ticks;
			string pinterestCaption = App.Config.pinterestViralText + " " + App.Config.recommenderUrl;
			Screen.orientation = ScreenOrientation.Portrait;
			PinterestPlugin.PinIt(App.Config.recommenderUrl, pinterestUrl, pinterestCaption);
		}
	}

	void NativeCallback(string message)
	{
		if( message == "complete" )
		{
			// We clicked on the share button, the pinterest windows is now opened (or not)
			hasLaunched = true;
			Debug.LogError("NativeCallback for PinterestPlugin returned success!");
		}
		else
		{
			Debug.LogError("NativeCallback for PinterestPlugin returned message: " + message);
			closePopup();
		}
	}

	// Retrieve the callback when our app is active after having quit the pinterest app 
	void OnApplicationPause(bool pauseState)
	{

		Debug.Log("PinterestPopup::OnApplicationPause(" + pauseState + ") hasLaunced = " + hasLaunched);

		// Check if we clicked on pinterest before
		// Check if the event is triggered when closing pinterest app or one of the paused during the time of pinterest opening (here)
		if (hasLaunched && pauseState == false) {
			hasLaunched = false;
			closePopup();
			ItemsGrantedWindow.Show(Localization.Localize("YOU_HAVE_EARNED"), AwardAmount, 0);
		}
	}

	// Generic close used when callback has already been called OR when share could not be launched
	void closePopup() {
		// Test if window was active
		if (this.gameObject.activeSelf && Mode == "pinterest") {
			// The landscape orientation is set and then replaced straight away by AutoRotation.
			if (savedLayout == UISavedLayoutType.Landscape) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}

			// Put back the original orientation whatever the game is configured
			Screen.orientation = ScreenOrientation.AutoRotation;
		}

		NGUITools.SetActive(gameObject, false);
	}
}
