/*
 * Holds the slot machine definitions and the static current level, and drives the move from the
 * lobby into the game scene. Awake filters the inspector's levels array down to visible, enabled,
 * version-compatible definitions and fills easyMachines, a name lookup used by GetLevelDefinition
 * and the availability checks. SetCurrentLevel copies the chosen definition's jackpot, price and
 * machine settings into Game and SlotsEngine, then has LevelAtlasLoader swap in its symbol atlas;
 * reading CurrentLevel while it is null runs the same setup for the default level.
 * StartTransitionToLevel plays fades and tweens and schedules LoadLevelDelayed to load the game
 * scene. The static helpers answer availability and release-date questions by level name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[RequireComponent(typeof(LoadLastLevelInEditor))]
public class LevelManager : PersistentGameObject
{
	//Variables
	[Tooltip("The filename of game scene")]
	public string sceneToLoad = "SlotsGame";

	/// <summary>
	/// Inspector list; RebuildLevelsList replaces it with only the entries that pass its filters,
	/// and GetLevelDefinition can append editor-loaded definitions.
	/// </summary>
	public LevelDefinition[] levels;
	/// <summary>
	/// Nothing sets this, so it stays -1 and allLevelsCount always returns levels.Length.
	/// </summary>
	private int _allLevelsCount = -1;
	/// <summary>
	/// Static, so the chosen level keeps its value across scene loads.
	/// </summary>
	private static LevelDefinition _currentLevel;
	/// <summary>
	/// Set only when SetCurrentLevel is called with setLastLevel true.
	/// </summary>
	private static LevelDefinition _lastLevel;
	public UITexture loadScreen;		// so we can fade it from black
	public UISprite fullScreenFade;

	private LevelAtlasLoader levelAtlasLoader;
	private LoadLastLevelInEditor loadLastLevelInEditor;
	private SlotsEngine slotsEngine;

	public bool fadeFromLastLevelColor = true;
	public float loadLevelDelay = 0.33f;

	public bool lockLevelsFromServerData = false;

	public bool manualLoad;

	[Tooltip("Show hidden levels in editor, levels that are hidden by date or outdated client version will be shown")]
	public bool showHiddenLevelsInEditor = true;

	//fancy transition stuff
	public UIPanel gameTitlePanel;
	public UILabel gameTitleLabel;
	public UITweener[] tweensToReverseOnLevelLoad;
	public Transform[] activateOnLevelLaunch;

	/// <summary>
	/// Maps each level name to the first definition with that name that passed RebuildLevelsList's
	/// filters; entries are added but never removed.
	/// </summary>
	private Dictionary<string, LevelDefinition> easyMachines = new Dictionary<string, LevelDefinition>();
	public WinMessage lockedMessage;

	//machineInfoPanel stuff
	public GameObject machineInfoPanel;
	public UILabel machineInfoPriceLabel;
	public UILabel machineInfoLinesLabel;

	public enum MiniGame
	{
		None = 0,
		Stairway,
		Catch,
		Hunt,
		Match,
		Wheel,
		Scratch,
		Tap,
		Luck
	}		

	[Tooltip("A List of names that game will download, so we can display the gamelogos that are built into the client. New download machines don't need to be on this, they will use a generic placeholder if they are not on this list")]
	public string[] predictedDownloadNames;		//the server does not tell us some of the names of machine we will be downloading until after we start downloading
												//but we want ot display the title so that it looks better than showing a placeholder the entire time. 
												//So we have this predicted name list that we will attempt to get the name from if the server data is not there yet.
	private int predictedDownloadNameIndex = 0;

	public static string previousLevelPlayed = String.Empty;

	//properties
	public static LevelDefinition CurrentLevel
	{
		get
		{
			// The first read with no level chosen picks the default level and runs SetCurrentLevel
			// for it without touching LastLevel; the field is assigned before that call, so reads
			// inside SetCurrentLevel and LoadAtlases see a level instead of coming back here.
			if(_currentLevel == null)
			{
				_currentLevel = GetDefaultLevel();
				Instance.SetCurrentLevel(_currentLevel, false);
			}

			return _currentLevel;
		}
		set
		{
			_currentLevel = value;
		}
	}

	public static LevelDefinition LastLevel
	{
		get
		{
			return _lastLevel;
		}
	}

	public static string currentLevelName
	{
		get
		{
			return CurrentLevel.levelName;
		}
	}

	public int allLevelsCount
	{
		get
		{
			if (_allLevelsCount == -1)
			{
				return levels.Length;
			}

			return _allLevelsCount;
		}
	}
	
	//singleton
	static LevelManager _instance = null;
	public static LevelManager Instance
	{
		get
		{
			// Looks in the loaded scenes first, then instantiates LevelManager_<game path name>
			// from resources; it returns null with an error reported when neither works.
			if (_instance == null)
			{
				_instance = (LevelManager) FindObjectOfType(typeof(LevelManager));
			}

			if (_instance == null)
			{
				GameObject levelManagerPrefab = GetLevelManagerPrefab();
				if (levelManagerPrefab == null)
				{
					D.LogClientError("Error: Could not find LevelManager_" + SlotsApp.getGame () + " prefab in /Resources. This is not good.", null);
				}
				else
				{
					GameObject instance = Instantiate(levelManagerPrefab) as GameObject;
					if (instance == null)
					{
						D.LogClientError("Error: Could create LevelManager_" + SlotsApp.getGame () + ". This is not good.", null);
					}
					else
					{
						_instance = instance.GetComponent<LevelManager>();
					}
				}
			}

			return _instance;
		}
	}

	public static GameObject GetLevelManagerPrefab()
	{
		return SlotsResources.Load<GameObject>("LevelManager_" + SlotsApp.GamePathName, ".prefab", true);
	}

	public Dictionary<string, LevelDefinition> EasyMachines
	{
		get
		{
			// An empty lookup is rebuilt from levels on access.
			if (easyMachines.Keys.Count <= 0)
			{
				RebuildLevelsList();
			}
			return easyMachines;
		}
	}

	public static bool IsMachineTruelyAvailable(string machineName)
	{
		// The checks run in order: known name, purchase window open, then download-only machines
		// count only once their bundle is loaded.
		if (!Instance.EasyMachines.ContainsKey(machineName)) { return false; }

		LevelDefinition def = Instance.EasyMachines[machineName];

		// has date of purchase ended
		if (!def.IsAvailableRightNow) { return false; }
		// is it a download only machine
		if (!def.downloadOnly) { return true; }
		// our bundle is downloaded and loaded
		if (LoadRemoteAsset.Instance.AssetLoaded(def.levelName)) { return true; }
		
		return false;
	}

	public static bool IsMachineTruelyAvailable(LevelDefinition LD)
	{
		// has date of purchase ended
		if (!LD.IsAvailableRightNow) { return false; }
		// is it a download only machine
		if (!LD.downloadOnly) { return true; }
		// our bundle is downloaded and loaded
		if (LoadRemoteAsset.Instance.AssetLoaded(LD.levelName)) { return true; }
		
		return false;
	}

	public List<LevelDefinition> GetTruelyAvailableMachines()
	{
		List<LevelDefinition> machines = new List<LevelDefinition>();

		// Goes through the levels array rather than the lookup, so definitions appended in the
		// editor are included.
		for(int i = 0; i < levels.Length; ++i)
		{
			LevelDefinition definition = levels[i];
			if (IsMachineTruelyAvailable(definition))
			{
				machines.Add(definition);
			}
		}

		return machines;
	}

	// functions

	public void Awake()
	{
		// The first manager to wake becomes the singleton; a later one still runs its own setup.
		if (_instance == null)
		{
			_instance = this;
		}

		slotsEngine = SlotsEngine.Instance;
		loadLastLevelInEditor = GetComponent<LoadLastLevelInEditor>();

		RebuildLevelsList();
	}

	public void RebuildLevelsList()
	{
		// Each entry is skipped if null, hidden from the lobby, disabled or not allowed for this
		// client version; SetupTimeDate runs before these visibility checks for every non-null
		// entry.
		List<LevelDefinition> localLevels = new List<LevelDefinition>();

		for (int i = 0; i < Instance.levels.Length; ++i)
		{
			var level = Instance.levels[i];

			if (level == null)
				continue;
			level.SetupTimeDate();
			if (!level.showInLobby)
				continue;
			if (!level.enabled)
				continue;
			if (!level.isVersionOK)
				continue;

			localLevels.Add(level);

			if (!easyMachines.ContainsKey(level.levelName))
			{
				easyMachines.Add(level.levelName, level);
			}
		}

		// The array is replaced, so indices held from before a rebuild can point elsewhere.
		levels = new LevelDefinition[localLevels.Count];
		localLevels.CopyTo(levels);
	}

	public void Start()
	{
		if (loadScreen)
		{
			NGUITools.SetActive(loadScreen.gameObject, false);
		}

		if (fullScreenFade)
		{
			NGUITools.SetActive (fullScreenFade.gameObject, true);

			// Reading CurrentLevel here can itself pick and set up the default level.
			if (fadeFromLastLevelColor && CurrentLevel != null)
			{
				fullScreenFade.color = CurrentLevel.reelsBG;
			}

			// The fade starts fully opaque in the level's reel colour and then fades out; with
			// loadLevelDelay 0.33 it waits about 0.08 s and takes 0.33 s.
			fullScreenFade.color = new Color(fullScreenFade.color.r, fullScreenFade.color.g, fullScreenFade.color.b, 1.0f);
			TweenAlpha tweenAlpha = TweenAlpha.Begin(fullScreenFade.gameObject, loadLevelDelay, 0);
			tweenAlpha.delay = loadLevelDelay / 4;
		}

		if (gameTitlePanel)//default to off
		{
			NGUITools.SetActive(gameTitlePanel.gameObject, false);
		}

		// In the editor, playing in the game scene records the level so GetLastLevelInEditor can
		// return it later.
		if (Application.isEditor && Game.currentScene == Game.GameScenes.game)
		{
			SaveLastLevel();
		}
	}

	public void SaveLastLevel()
	{
		if (loadLastLevelInEditor && CurrentLevel != null)
		{
			loadLastLevelInEditor.SaveLastLevel(CurrentLevel.levelName);
		}
	}

	public void SetCurrentLevel(string level, bool setLastLevel = true)
	{
		LevelDefinition definition = GetLevelDefinition(level);

		SetCurrentLevel(definition, setLastLevel);
	}

	public void SetCurrentLevel(LevelDefinition level, bool setLastLevel = true)
	{
		// Both guards return before anything changes, including LastLevel.
		if (App.Player == null)
		{
			D.LogClientError("LevelManager - Can't SetCurrentLevel:: Player is null", null);
			return;
		}

		if (level == null)
		{
			D.LogClientError("LevelManager - Can't SetCurrentLevel:: level is null", null);
			return;
		}

		//LastLevel will only not be set if we are, for any reason, launching an game externally, so we do not want to re-set LastLevel in that case
		if (setLastLevel == true)
		{
			_lastLevel = level;
		}

		// The current level is set before the rest so that currentLevelName and
		// LevelAtlasLoader.LoadAtlases(null) read the new level.
		LevelDefinition curLevel = CurrentLevel = level;
		string levelName = currentLevelName;

		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("Slot", levelName);

		// New players send two events: one with the level name in the event name and one carrying
		// it in the data.
		if (App.Player.isNew)
		{
			// Specific sped version
			Dictionary<string, object> sbdEventData = new Dictionary<string, object>();
			sbdEventData.Add("Count", "1");
			App.Tracker.track(Events.SLOT_SELECTED_FTUX + " " + levelName, sbdEventData, false);

			// Genearl version (no SPEND data)
			App.Tracker.track(Events.SLOT_SELECTED_FTUX, eventData, false);
		}

		// Progressive jackpot setup
		Game.progressiveJackPot = level.progressiveJackPot;
		Game.jackpotSeed = curLevel.jackpotSeed;

		// Normal play takes its jackpot settings from the level. High-roller mode uses the shared
		// "HighRollerJackpot" and forces it progressive; if that jackpot is missing, Game.jackpot
		// keeps whatever it held before.
		if (!HighRollerManager.isEnabled)
		{
			Game.jackpot = curLevel.jackpot; 
			Game.progressiveJackPot = curLevel.progressiveJackPot;
		}
		else
		{
			ProgressiveJackpot jackpot = JackPots.GetJackpotFromLevelName("HighRollerJackpot");
			if (jackpot != null)
			{
				Game.jackpot = jackpot;
				Game.progressiveJackPot = true;
			}
			else
			{
				D.LogClientError("Jackpot 'HighRollerJackpot' was not found", null);
			}
		}

		if (slotsEngine == null)
		{
			slotsEngine = SlotsEngine.Instance;
		}

		// High-roller mode fixes the machine price at 100 regardless of the level's price.
		decimal price = (HighRollerManager.isEnabled ? 100m : (decimal)CurrentLevel.price);
		slotsEngine.SetMachine(CurrentLevel.machineType, price);
		slotsEngine.hasPowerSpins = CurrentLevel.hasPowerSpins;
		slotsEngine.hasKeys = SlotsApp.getGame() == SlotsApp.GameNames.SlotsHeaven;
		slotsEngine.hasBibleJackpot = SlotsApp.getGame() == SlotsApp.GameNames.BibleSlots;
		// GetLevelIndex gives 0 for a name not in levels.
		Game.bibleJackpotLevelIndex = GetLevelIndex(curLevel.levelName); // to set the correct parable jackpot

		Game.levelName = currentLevelName;

		LevelAtlasLoader.Instance.LoadAtlases(null);
	}

	public void StartTransitionToLevel()
	{
		// Cancels every pending Invoke on this manager, so a repeated call restarts the schedule
		// instead of loading twice.
		CancelInvoke();
		// With the default 0.33 delay the scene loads after 0.43 s; the fade below starts at 0.11
		// s and reaches full colour at 0.275 s, before the load.
		Invoke("LoadLevelDelayed", loadLevelDelay + 0.1f);
		LevelAtlasLoader.loadedFromMenu = true;

		if (loadScreen)
		{
			NGUITools.SetActive(loadScreen.gameObject, true);
		}

		if (fullScreenFade)
		{
			NGUITools.SetActive(fullScreenFade.gameObject, true);
			fullScreenFade.color = CurrentLevel.reelsBG;
			fullScreenFade.color = new Color(fullScreenFade.color.r, fullScreenFade.color.g, fullScreenFade.color.b, 0.0f);
			TweenAlpha tweenAlpha = TweenAlpha.Begin(fullScreenFade.gameObject, loadLevelDelay / 2.0f, 1.0f);
			tweenAlpha.delay = loadLevelDelay / 3.0f;
			tweenAlpha.ignoreTimeScale = false;
		}

		// Setting up info panel on loading screen
		if (machineInfoPanel && machineInfoPriceLabel)
		{
			NGUITools.SetActive(machineInfoPanel, true);

			// Reads the price and machine that SetCurrentLevel gave the engine, so the current
			// level must already be set up.
			decimal price = slotsEngine.machinePrice;
			machineInfoPriceLabel.text = price.ToString(Game.numberFormat);

			if (machineInfoLinesLabel)
			{
				machineInfoLinesLabel.text = slotsEngine.machine.numberOfLines.ToString();
			}
		}

		// The title overlay is shown only for languages other than "en", halfway through the
		// delay.
		if (gameTitlePanel && Localization.instance.currentLanguage != "en")//if a title panel is specified, do the deal
		{
			Invoke("ShowGameTitleSubtitle", loadLevelDelay / 2.0f);//start this early
		}

		foreach (UITweener t in tweensToReverseOnLevelLoad)
		{
			if (t != null)
			{
				t.delay = 0;
				t.duration = loadLevelDelay / 2.0f;
				// Play(false) runs each tween backwards over half the delay.
				t.Play(false);
			}
		}

		foreach (Transform tr in activateOnLevelLaunch)
		{
			if (tr != null)
			{
				NGUITools.SetActive(tr.gameObject, true);
			}
		}
	}

	/// <summary>
	/// Linear search by name; a missing name logs and returns 0, which callers cannot tell apart
	/// from the first level.
	/// </summary>
	public int GetLevelIndex(string levelName)
	{
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].levelName == levelName)
			{
				return i;
			}
		}

		D.LogClientError("Could not find level " + levelName, null);
		return 0;
	}

	public LevelDefinition GetLevelDefinition(string levelName)
	{
		// The lookup is tried first. In the editor, an unlisted level's asset is loaded from the
		// LevelDefinitions folder and appended to levels, though not to the lookup. Otherwise the
		// first level is returned after an error.
		if (easyMachines.ContainsKey(levelName))
		{
			return easyMachines[levelName];
		}
		else
		{
			if (Application.isEditor)
			{
				string pathToLevelDef = "Assets/Game/LevelDefinitions/" + SlotsApp.GamePathName + "/" + levelName + ".asset";
				LevelDefinition levelDef = Resources.LoadAssetAtPath(pathToLevelDef, typeof(LevelDefinition)) as LevelDefinition;

				if (levelDef == null)
				{
					D.LogClientError("Level def not found (" + pathToLevelDef + ")", null);
				}
				else
				{
					AddLevelToArray(levelDef);
					return levelDef;
				}
			}
		}

		D.LogClientError("Could not find level " + levelName, null);

		return levels[0];
	}

	public static LevelDefinition GetDefaultLevel()
	{
		return Instance.GetLastLevelInEditor();
	}

	public LevelDefinition GetLastLevelInEditor()
	{
		if (loadLastLevelInEditor == null)
		{
			loadLastLevelInEditor = GetComponent<LoadLastLevelInEditor>();
		}
		// An empty saved name or a missing component falls back to the first level.
		if (loadLastLevelInEditor)
		{
			string levelFromEditor = loadLastLevelInEditor.GetLastLevel();
			
			LevelDefinition returnMe = null;
			if (levelFromEditor != string.Empty)
			{
				returnMe = GetLevelDefinition(levelFromEditor);
			}
			if (returnMe)
			{
				return returnMe;
			}
		}
		else
		{
			D.LogClientError("LoadLastLevelInEditor component not attached to LevelManager?", null);
		}

		return Instance.levels[0];
	}

	public void ShowGameTitleSubtitle()
	{
		NGUITools.SetActive(gameTitlePanel.gameObject, true);
		gameTitleLabel.text = Localization.Localize(currentLevelName, string.Empty);
		gameTitlePanel.alpha = 0f;
		TweenAlpha.Begin(gameTitlePanel.gameObject, 0.15f, 1);
	}

	public void LoadLevelDelayed() //to be invoked
	{
		// Clears the parent so the manager is a root object when the game scene loads.
		transform.parent = null;
		SLCWrapper.LoadLevel(sceneToLoad);
		TrackFirstMachinePlayed();
	}

	private void TrackFirstMachinePlayed()
	{
		TrackingComponent c = (TrackingComponent)App.GetComponent(typeof(TrackingComponent));
		// Only a player still at level 1 with no experience gets the first-machine property, using
		// the name SetCurrentLevel stored in Game.levelName.
		if (c != null && c.Amplitude != null && App.Player.level == 1 && App.Player.experience < 1)
		{
			c.Amplitude.superProperty(Events.PROPERTY_FIRST_MACHINE_PLAYED, Game.levelName);
		}
	}

	public static LevelDefinition getLevelDefinition(string levelName)
	{
		// Outside play mode it searches levels and falls back to the first entry; in play mode it
		// indexes the lookup directly, and Dictionary throws KeyNotFoundException for an unknown
		// name.
		if (!Application.isPlaying)
		{
			foreach (LevelDefinition level in Instance.levels)
			{
				if (level.levelName == levelName)
				{
					return level;
				}
			}

			return Instance.levels[0];

		}

		return Instance.easyMachines[levelName];	
	}

	//is a machine in comingsoon state
	public static bool isMachineComingsoon(string levelName)
	{
		return isMachineComingsoon(getLevelDefinition(levelName));
	}

	//is a machine in comingsoon state
	public static bool isMachineComingsoon(LevelDefinition level)
	{
		// Coming soon holds up to and including the release moment, in UTC.
		if (
			level.isTimedRelease == true   &&
			DateTime.UtcNow <= level.releaseDateTime 
			)
		{
			return true;
		}

		return false;
	}

	//is a machine in expired state
	public static bool isMachineExpired(string levelName)
	{
		return isMachineExpired(getLevelDefinition(levelName));
	}

	//is a machine in expired state
	public static bool isMachineExpired(LevelDefinition level)
	{
		// A level counts as expired from its expiration moment onward, in UTC, and only if it is
		// limited-time.
		if (
			level.isLimitedTime == true && 
			DateTime.UtcNow >= level.expirationDateTime
			)
		{
			return true;
		}

		return false;
	}

	//how many days left before it expires
	public static int getDaysRemaining(string levelName)
	{
		return getDaysRemaining(getLevelDefinition(levelName));
	}

	//how many days left before it expires
	public static int getDaysRemaining(LevelDefinition level)
	{
		// TimeSpan.Days drops the fraction, so 2.5 days left gives 2 + 1 = 3, and under one day
		// left gives 1.
		return level.expirationDateTime.Subtract(DateTime.UtcNow).Days + 1;
	}

	//if we are a new machine - within 2 weeks of offical release
	public static bool isMachineNew(string levelName)
	{
		return isMachineNew(getLevelDefinition(levelName));
	}

	//if we are a new machine - within 2 weeks of offical release
	public static bool isMachineNew(LevelDefinition level)
	{
		// The value is negative after release, and new means above -14 and at most 0. For example,
		// 3 days after release gives -3, while 14.2 days gives -14 and is no longer new. Less than
		// a day before release also counts, since Days truncates to 0.
		int daysSinceRelease = level.releaseDateTime.Subtract(DateTime.UtcNow).Days;
		if (daysSinceRelease > (-14) && daysSinceRelease <= 0)
		{
			return true;
		}

		return false;
	}

	public static string getNewlyUnlockedMachine(int playerLevel)
	{
		if (Instance == null)
		{
			D.LogClientError("Found getNewlyUnlockedMachine bug! LevelManager.Instance is null", null);
		}

		// Returns the first level unlocked at exactly this player level, skipping null entries
		// with an error, or null when none matches.
		for (int i = 0; i < Instance.levels.Length; ++i)
		{
			if (Instance.levels[i] == null)
			{
				D.LogClientError("Found getNewlyUnlockedMachine bug! LevelManager.Instance.levels[" + i + "] == null", null);
			}
			else if (Instance.levels[i].unlockLevel == playerLevel)
			{
				return Instance.levels[i].levelName;
			}
		}

		return null;
	}

	public static Color getMachineColor(string machineName)
	{
		// Goes through GetLevelDefinition, so an unknown name gives the first level's colour; the
		// index overload needs an index within levels.
		return Instance.GetLevelDefinition(machineName).reelsBG;
	}

	public static Color getMachineColor(int machineNumber)
	{
		return Instance.levels[machineNumber].machineLevelColor;
	}

	private void PrintOutAllLevels()
	{
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i] == null)
			{
				D.LogClientError("level[" + i + "] is null", null);
			}
			else
			{
				D.LogClientError("level[" + i + "].levelName is " + levels[i].levelName, null);
			}
		}
	}

	private LevelDefinition FindLevelDefInArray(string levelName, List<LevelDefinition> localLevels)
	{
		foreach (LevelDefinition level in localLevels)
		{
			if (level.levelName == levelName)
			{
				return level;
			}
		}

		return null;
	}

	public void SetLevelDefinition(LevelDefinition levelDefinition)
	{
		if (levelDefinition != null)
		{
			int levelIndex = GetLevelIndex(levelDefinition.levelName);

			// GetLevelIndex gives 0 for an unknown name, so only a listed level is replaced.
			if (levels[levelIndex].levelName == levelDefinition.levelName)
			{
				levels[levelIndex] = levelDefinition;
			}
		}
		else
		{
			D.LogClientError("Null level definition set sent", null);
		}
	}

	private void DebugLevelPriceList()
	{
		string priceList = string.Empty;

		for (int i = 0; i < levels.Length; i++)
		{
			priceList += i + ") " + levels[i].levelName + " $" + levels[i].price + "\n";
		}
	}

	private void AddLevelToArray(LevelDefinition levelDef)
	{
		// Reference comparison: an already listed definition is not added twice.
		foreach (LevelDefinition level in levels)
		{
			if (level == levelDef)
			{
				return;
			}
		}

		// Grows the array by one, with the new definition last.
		LevelDefinition[] localLevels = new LevelDefinition[levels.Length + 1];

		Array.Copy(levels, localLevels, levels.Length);
		localLevels[localLevels.Length - 1] = levelDef;

		levels = new LevelDefinition[localLevels.Length];
		Array.Copy(localLevels, levels, localLevels.Length);
	}
}
