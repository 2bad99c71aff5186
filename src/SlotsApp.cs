/*
 * Entry component of the slots app, built on App: it names the running game and supplies the
 * component types, constructor arguments and data paths App asks for. startApp sets the language,
 * creates the NGUI pool and, on first start only, the BSlotsDataHandler exposed as Data. Each
 * server update posts OnDataReady and OnServerSync. The first one also runs App's initial
 * component update and a SlotsHeaven scrapbook image prefetch.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pririto.storage;
using pririto.net;
using pririto.bslots;

public class SlotsApp : App
{
	public enum GameNames { 
		BibleSlots, 
		SlotsHeaven,
		FairyTale,
		SlotsRomance,
		Umbrella,
		Favorites,
		LilWayneSlots,
		PresidentObamaSlots,
		AgeOfEnchantments,
		SexySlots,
		Shakespeare,
		PharaohsPlunder,
		SlotsBest
	};
	
	public enum BuildEnvironment {Staging = 0, Production = 1};
	
	public const string PURCHASE_DOUBLER = "Purchase_Doubler";
	public const string NATIVE_CALLBACKS = "NativeCallbacks";
	public const string SPECIALS = "specials";
	public const string SCRAPBOOKS = "scrapbooks";
	
	private static SlotsApp mInstance;
	public GameNames game;
	
	// DONT USE THIS FOR MULTI GAMEPLAY SESSIONS.
	// THIS IS A HACK USE IT FOR THE SINGLE MACHINE VERISONS JUST TO ACCESS
	// THE GAME ENUM FOR GAMEPLAY
	public static GameNames GetStaticGame () 
	{
		// Falls back to BibleSlots when the object container has no SlotsApp, unlike getGame,
		// which reads the component directly.
		SlotsApp mainGame = GetMainGameComponent();
		if (mainGame != null) 
		{
			return mainGame.game;
		} 
		else 
		{
			return GameNames.BibleSlots;
		}
	} 

	public static GameNames getGame () {
		// With no SlotsApp component, this fails on the member access instead of falling back.
		return App.ObjectContainer.GetComponent<SlotsApp>().game;
	} 
   
	public static int getNumberOfGames () {
		// Counts the GameNames members, thirteen in all.
		return Enum.GetValues(typeof(GameNames)).Length;
	}

	private static BSlotsDataHandler bslotsDataHandler;
	public static BSlotsDataHandler Data {
		get {
			return bslotsDataHandler;
		}
	} 

	public static string GamePathName {
		get {
			return GetGamePathName();
		}
	} 

	public static string GameName {
		get {
			return GetGameName(App.ObjectContainer.GetComponent<SlotsApp>().game);
		}
	} 

	public static SlotsApp GetMainGameComponent () 
	{
		return App.ObjectContainer.GetComponent<SlotsApp>();
	} 

	public override bool LogServer { get { return true; } }

	public override List<Type> GameComponents {
		get {
			List<Type> slotsComponents = new List<Type>();
			slotsComponents.Add(typeof(LocalNotificationsComponent));
			slotsComponents.Add(typeof(PurchasesComponent));
			slotsComponents.Add(typeof(AdsComponent));
			slotsComponents.Add(typeof(SlotsTrackingComponent));
			slotsComponents.Add(typeof(UpdatePromptComponent));
			slotsComponents.Add(typeof(FacebookComponent));
			slotsComponents.Add(typeof(SlotsNativeLeaderboardsComponent));
			slotsComponents.Add(typeof(GooglePlayServicesComponent));
			slotsComponents.Add(typeof(DeeplinkComponent));
			slotsComponents.Add(typeof(ViralComponent));
			slotsComponents.Add(typeof(SlotsDailyGoalsComponent));
			return slotsComponents;
		}
	}

	public override System.Object[] GameComponentArguments {
		get {
			// Two arguments in this order: the display name from GetGameName, then the
			// NativeCallbacks name.
			System.Object[] arguments = new System.Object[2];
			arguments[0] = GameName;
			arguments[1] = NATIVE_CALLBACKS;
			return arguments;
		}
	}

	public override Dictionary<string, Type> DataPaths {
		get {
			Dictionary<string, Type> dataPaths = new Dictionary<string, Type>();
			dataPaths.Add(SCRAPBOOKS, typeof(ScrapbooksModel));
			return dataPaths;
		}
	}

	public override void OnServerUpdatedData() {
		UpdateData();

		// if initial server call was done, regular game updates:
		if (App.initialServerCallDone) {
			App.UpdateComponents ();	
		} 
		// cheat the updateComponents if the initial call was not processed (make sure components are ready and updated)
		else {
			App.initialServerCallDone = true;
			App.InitialUpdateComponents();
			InitialUpdateData();
		}	
	}

	private static void InitialUpdateData() {
		try {
			// Only SlotsHeaven prefetches. When the current scrapbook image, stored as the
			// scrapbook name plus "v0.png", is not cached, it is requested from
			// Scrapbook.URL_ROOT. Errors are logged and swallowed.
			if (getGame() == GameNames.SlotsHeaven) {
				string scrapbook = App.Player.Properties.GetCurrentScrapbook();
				if (scrapbook != null) {
					string filename = scrapbook + "v0.png";
					bool imageInLocal = ImageRequest.ImageInLocal(filename);
					if (!imageInLocal) {
						string scrapbookPath = Scrapbook.URL_ROOT + "scrapbooks/" + scrapbook + ".png";
						new ImageRequest(scrapbookPath, filename, null, false, false, true);
					}
				}
			}
		} catch (Exception ex) {
			D.LogClientError("For version 1.04 specifically " + ex.StackTrace);
		}
	}

	private static void UpdateData() {
		try {
			// Any exception while notifying observers is logged, not rethrown, so the server
			// update still goes on to update components.
			NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
			NotificationCenter.DefaultCenter.PostNotification(null, "OnServerSync");
		} catch (Exception ex) {
			D.LogClientError("UpdateData :: " + ex.StackTrace);
		}
	}
	
	public override void startApp () {
		onI18n();
		
		if (Monolith.Instance == null) {
			D.LogClientError("Error with monolith");
		}
		
		if (StoreRoot.Instance == null) {
			D.LogClientError("Did not find or create the store");
		}
		
		// The coroutine waits five frame ends, so on first start the data handler created below
		// exists before OnDataReady is posted.
		StartCoroutine(DeferredDataReady());
		
		nguiPool = PathologicalGames.PoolManager.Pools.Create("DefaultNGUI");
		nguiPool.dontReparent = true;
		
		// The steps above run on every call; only the data handler creation is guarded to happen
		// once.
		if (appStarted) {
			return;
		}
		
		appStarted = true;
		
		bslotsDataHandler = new BSlotsDataHandler(App.Storage);
	}

	private IEnumerator DeferredDataReady() {
		for (int i = 0; i < 5; i++) {
			yield return new WaitForEndOfFrame();
		}
		
		NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
	}
	
	public override void initCustomBackend() {
		base.initCustomBackend();
	}
	
	public void onI18n() {
		// Without a SetLangugeFromOS object in the scene, localization is skipped with only a log
		// line.
		SetLangugeFromOS lang = FindObjectOfType(typeof(SetLangugeFromOS)) as SetLangugeFromOS;
		if (lang == null) {
			Debug.Log("Did not find SetLanguageFromOS, not localizing");
			return;
		} else {
			lang.SetupLanguage();
		}
	}
	
	private static string GetGamePathName () {
		return App.Config.gamePathName;
	}
	
	/// <summary>
	/// Maps each game to its display name. Umbrella uses the configured path name, and any value
	/// outside the enum gives null.
	/// </summary>
	private static string GetGameName (GameNames gameName) {
		switch (gameName) {
			case GameNames.BibleSlots:
				return "Bible Slots";
			case GameNames.FairyTale:
				return "Fairy Tale Slots";
			case GameNames.SlotsHeaven:
				return "Slots Heaven";
			case GameNames.SlotsRomance:
				return "Slots Romance";
			case GameNames.Umbrella:
				return App.Config.gamePathName;
			case GameNames.Favorites:
				return "Slots Favorites";
			case GameNames.LilWayneSlots:
				return "Lil Wayne Slots";
			case GameNames.PresidentObamaSlots:
				return "Obama Slots";
			case GameNames.SexySlots:
				return "Sexy Slots";
			case GameNames.Shakespeare:
				return "Shakespeare Slots";
			case GameNames.AgeOfEnchantments:
				return "Age of Enchantments";
			case GameNames.PharaohsPlunder:
				return "Pharaoh's Plunder";
			case GameNames.SlotsBest:
				return "Slots!";
			default:
				return null;
		}
	}
}
