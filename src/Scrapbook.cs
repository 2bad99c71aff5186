/*
 * Drives the scrapbook window. It reads the current scrapbook id, requests the image, shows the
 * album pieces the player already owns, and hands the same texture to the chest pieces with random
 * indices. OnEnable sets up once, and again whenever the id changes. It also places the key and
 * credit counters by whether any completed scrapbook exists, and fills the 2000-credit completion
 * labels. Update refreshes the countdown every 30 frames, which also catches a changed id and
 * rebuilds through CleanUp. Other code reaches the window through the static Instance to update
 * counters and reveal picked pieces.
 */
using UnityEngine;
using System.Collections.Generic;
using pririto.net;

public class Scrapbook : MonoBehaviour {
	public const string ASSET_PATH = "scrapbooks/";
	public const string FILE_EXTENSTION = ".png";
	public const string FILE_VERSION = "0";

	private ImageRequest _imageRequest;
	private bool initialized = false;
	private bool settingUp = false;
	
	/// <summary>
	/// Slot i holds piece i + 1; scrapPicked relies on this mapping to turn a piece index back into
	/// a slot.
	/// </summary>
	public Scrap[] scraps = new Scrap[8];
	
	public Scrap[] chestScraps = new Scrap[3];
	
	public GameObject keysGroup;
	public UILabel keysLabel;
	
	public GameObject creditsGroup;
	public UILabel creditsLabel;
	
	//Countdown
	public UILabel daysLabel;
	public UILabel timestampLabel;

	//Completed scrapbook
	public UILabel bgAmountLabel;
	public UILabel completedScrapbookLabel;
	
	//View Completed Window
	public CompletedScrapbooks viewCompletedWindow;
	public GameObject viewCompletedButton;
	
	//Game objects to be activated for the correct settings
	public GameObject hideViewCompletedCredits;
	public GameObject hideViewCompletedKeys;
	public GameObject showViewCompletedCredits;
	public GameObject showViewCompletedKeys;
	
	//CHESTSSSSSSSSSS
	public List<Chest> chests;

	/// <summary>
	/// Refresh interval in frames. Because currentFrame starts at 1, the first countdown refresh
	/// comes after 29 frames and later ones every 30.
	/// </summary>
	private int frameSkipper = 30;

	private int currentFrame = 1;

	private int completionValue = 0;

	/// <summary>
	/// The id the window was built for; comparing it with the player's current id detects a switch.
	/// </summary>
	private string current = string.Empty;
	
	public static string URL_ROOT { 
        get { return "http://cdn.assets.example/game/"; }        
    }
	private static Scrapbook sManager = null;
	/// <summary>
	/// Found by a scene search on first use and then cached. If no Scrapbook exists, it stays null
	/// and is searched for again on the next access.
	/// </summary>
	public static Scrapbook Instance {
		get {
			if (sManager == null) {
				sManager = (Scrapbook)FindObjectOfType(typeof(Scrapbook));
			}
			
			return sManager;
		}
	}
	
	void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "UpdatePlayerStats");
	}
	
	private void OnEnable () {
		
		// settingUp stops a setup that is already running from being started a second time.
		if(!settingUp && !initialized)
		{
			settingUp = true;
			setupScrapbook();
		}
		
		// Once built, a changed current id rebuilds the window.
		if(current != App.Player.Properties.GetCurrentScrapbook())
		{
		  	CleanUp();
		}
			
		//Completed window, no keys, credits
		if(viewCompletedWindow.getCompletedScrapbooks()< 1)
		{		   
		    noViewCompleted();
		}
		else //completed > 0, keys, credits, completed widow
		{
		    withViewCompleted();

			viewCompletedButton.SetActive(true);
		}

		// Same amount that Chest pays when a scrapbook is completed.
		completionValue = 2000;

		bgAmountLabel.text = completionValue.ToString(); // set credit values in simple completion pop up label
		completedScrapbookLabel.text = completionValue.ToString();
	}
	

	/// <summary>
	/// Each restoreChest call only has an effect on chests whose ready flag is set.
	/// </summary>
	public void restoreChests()
	{
		for (int i= 0; i < chests.Count; i++)
		{
			chests [i].restoreChest();	
		}

	}

	public void CancelChestInvoke()
	{
		// Cancels only invokes scheduled on this component, not the restoreChest invokes on the
		// chests.
		CancelInvoke();
	}


	/// <summary>
	/// Moves the counters to the positions used when no completed scrapbook exists and hides the
	/// view-completed button.
	/// </summary>
	private void noViewCompleted()
	{
		Vector3 keysGroupPosition = hideViewCompletedKeys.transform.position;
		Vector3 creditsGroupPosition = hideViewCompletedCredits.transform.position;

		keysGroup.transform.position = keysGroupPosition;
		creditsGroup.transform.position = creditsGroupPosition;
			
		viewCompletedButton.SetActive(false);
	}

	private void withViewCompleted()
	{
		Vector3 keysGroupPosition = showViewCompletedKeys.transform.position;
		Vector3 creditsGroupPosition = showViewCompletedCredits.transform.position;

		keysGroup.transform.position = keysGroupPosition;
		creditsGroup.transform.position = creditsGroupPosition;	

		viewCompletedButton.SetActive(true);
	}
	
	void Update () {
		currentFrame ++;
		if(currentFrame % frameSkipper == 0) {
			renderCountdownLabels();
			currentFrame = 0;
		}
	}
	
	/// <summary>
	/// Called by setupScrapbook with the request's current texture, and again by onImageLoaded when
	/// the callback fires.
	/// </summary>
	private void init(Texture2D texture) {
		for(int i = 1; i <= scraps.Length; i++) {
			scraps[i-1].init(texture, i, this);
		}
		
		for(int i = 1; i <= chestScraps.Length; i++) {		

            // Each chest piece gets its own random index, independent of the album slots.
            int indexObtained = RandomSet.singleInRange(1,8);

			chestScraps[i - 1].init(texture, indexObtained , this);
		}
	}
	
	private void renderCountdownLabels() {
		
		// Any change of the current id, including to empty, triggers a rebuild instead of a
		// render.
		if(current != App.Player.Properties.GetCurrentScrapbook()) {
			CleanUp();
			return;
		}
		
		if(current == null || current == string.Empty)
			return;
		
		System.TimeSpan timeRemaining = App.Player.Properties.GetRemainingTimeForScrapbook();
		
		// Days are the floored total. The clock shows the hours within the day unpadded, with
		// minutes and seconds zero-padded; for example, 2 days 3 h 5 min 7 s shows 2 and 3:05:07.
		daysLabel.text = Mathf.FloorToInt((float)timeRemaining.TotalDays).ToString();
		
		string hours = timeRemaining.Hours.ToString();
		string minutes = timeRemaining.Minutes < 10 ? "0" + timeRemaining.Minutes : timeRemaining.Minutes.ToString();
		string seconds = timeRemaining.Seconds < 10 ? "0" + timeRemaining.Seconds : timeRemaining.Seconds.ToString();
		
		timestampLabel.text = hours + ":" + minutes + ":" + seconds;
	}
	
	public void renderKeys(string keys) {
		keysLabel.text = keys;
	}
	
	public void renderCredits(string credits) {
		creditsLabel.text = credits;
	}
	
    private void PostUpdatePlayerStats() {
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
	}
	
    public void UpdatePlayerStats() {
		Debug.Log("UpdatePlayerStats");
		updateCounters ();
    }

	
	public void updateCounters() {
		// Until storage exists the labels keep their previous text.
		if (App.Storage == null)
			return;
		
		creditsLabel.text = App.Player.credits.ToString();	
		keysLabel.text = App.Player.Properties.keys.ToString();
	}
	
	/// <summary>
	/// Forces a rebuild for the new id; settingUp stays set until setupScrapbook clears it at its
	/// end or in the offline branch.
	/// </summary>
	private void CleanUp() {
		initialized = false;
		settingUp = true;
		setupScrapbook();
	}


	private void setupScrapbook() {
		

        // The id is stored even when empty, so the change checks stop rebuilding until it changes
        // again.
        current = App.Player.Properties.GetCurrentScrapbook();

		string currentId = current;
		if(current == null || current == string.Empty)
			return;
		
		renderCountdownLabels();
		
		string url = URL_ROOT + ASSET_PATH + currentId + FILE_EXTENSTION;
		string path = currentId + "v0.png";
		
		_imageRequest = new ImageRequest(url, path, onImageLoaded, true, false, true);
		
		// The window needs the image already in the local cache. Otherwise it shows the connection
		// error, clears both flags and deactivates the parent window, so reopening it starts setup
		// again.
		if(!ImageRequest.ImageInLocal(path)) {
			ErrorPopup.ShowErrorPopup("Connection Failed!", "\nConnection is required\n to download Scrapbooks.\nPlease reconnect to internet.", true);
			initialized = false;
			settingUp = false;
			//CLose Scrapbook Window
			NGUITools.SetActive(this.gameObject.transform.parent.gameObject, false);
			return;
		}
		
		//Aca tenemos los scraps guardados dentro de un scrapbook especifico
		List<int> scraps = App.Player.Properties.GetPlayerScrapsForScrapbook(current);


		for(int i = 0; i < this.scraps.Length; i++) {
			// Slot i is active only when piece i + 1 is in the player's list; a null list hides
			// every slot.
			bool scrapHasBeenObtained = scraps != null && scraps.Contains(i + 1);
			
			this.scraps[i].gameObject.SetActive(scrapHasBeenObtained);
			this.scraps[i].texture.alpha = 0f; //para que no se vean todos los scraps ya obtenidos		
		}
		
        init(_imageRequest.imageTexture);

        initialized = true;
        settingUp = false;

	}
	
	public void onImageLoaded(Texture2D textura) {
        if (textura != null)
        {
            Debug.Log("textura no nula");
        }

        init(textura);
    }
	
	/// <summary>
	/// Piece index n maps to album slot n - 1.
	/// </summary>
	public void scrapPicked(Scrap scrap) {
		scraps[scrap.scrapIndex - 1].gameObject.SetActive(true);
		scraps[scrap.scrapIndex - 1].show(true);	
	}
}
