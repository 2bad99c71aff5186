/*
 * Creates one MachineDisplayRoot per machine from the level manager's machine list and keeps them
 * in a map keyed by name. It keeps their lock state current as server data, high-roller mode,
 * sales and downloads change. Start blocks launching until InitializeAndGenerateButtons has
 * registered observers and the creation coroutine has finished; the coroutine then starts
 * downloads and re-enables launching. Clicks come back from each root into
 * HandleUnlockedMachineClicked, which checks the shared loading and launching flags before
 * starting a level transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MachineStateManager : MonoSingleton<MachineStateManager>
{
	[SerializeField, Tooltip("The machine button prefab to use for this game.")]
	MachineDisplayRoot machineDisplayPrefab;

	[SerializeField, Tooltip("The place where all machine buttons should live when spawned.")]
	GameObject machineDisplayParent;

	[Tooltip("The camera that will be used to view the machines. Not Required, only used to disallow clicking on partially visible Machines.")]
	public Camera viewingCamera;

	bool levelIsLoading = false;
	bool machinesCreated = false;

	/// <summary>
	/// Maps each machine name to its display roots. Each run of PopulateMachineButtons adds one
	/// root per name, and several methods read only the first root.
	/// </summary>
	Dictionary<string, List<MachineDisplayRoot>> machineButtons = new Dictionary<string, List<MachineDisplayRoot>>();

	[HideInInspector]
	public MachineDisplayRoot ClickedDisplay;

	[SerializeField]
	int numButtonCopies = 1; // There probably never will be more than 1.

	/// <summary>
	/// False from Start until UnlockAllMachines runs at the end of population.
	/// </summary>
	private bool allowMachineLaunching = true;


	/// <summary>
	/// States are captured before the three frame waits, then one root is created per frame. Each
	/// root gets its name, the viewing camera if it has a MachineButton, and its first state before
	/// it is registered. Only after all roots exist does it set the creation flag, notify
	/// observers, start downloads and re-enable launching. If high-roller mode is already on, the
	/// mode is applied at once.
	/// </summary>
	IEnumerator PopulateMachineButtons()
	{
		Dictionary<string, MachineStatePayload> machineStates = GetMachineStates();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		foreach (KeyValuePair<string, MachineStatePayload> statePair in machineStates)
		{
			MachineDisplayRoot newMachineDisplay = NGUITools.AddChild(machineDisplayParent, machineDisplayPrefab.gameObject).GetComponent<MachineDisplayRoot>();

			newMachineDisplay.name = "MachineDisplayRoot_" + statePair.Key;
			newMachineDisplay.MachineName = statePair.Key;
			MachineButton machineButton = newMachineDisplay.gameObject.GetComponent<MachineButton>();

			if (machineButton != null && viewingCamera != null)
			{
				machineButton.viewingCamera = viewingCamera;
			}
			newMachineDisplay.UpdateMachineDisplays(statePair.Value, UpdateCondition.OnFirstCreated);

			if (!machineButtons.ContainsKey(statePair.Key))
			{
				List<MachineDisplayRoot> newList = new List<MachineDisplayRoot>();
				newList.Add(newMachineDisplay);
				machineButtons.Add(statePair.Key, newList);
			}
			else
			{
				machineButtons[statePair.Key].Add(newMachineDisplay);
			}
			yield return new WaitForEndOfFrame();
		}
		// OnDataReady ignores server updates until this is set, because before then there are no
		// roots to refresh.
		machinesCreated = true;
		NotificationCenter.DefaultCenter.PostNotification(this, "OnMachinesCreated");
		DownloadMachines();
		yield return new WaitForEndOfFrame();
		UnlockAllMachines();
		if (HighRollerManager.isEnabled)
		{
			OnHighRollerChange(null);
		}
	}

	void Update()
	{
		// Editor-only: key 1 sends the first level's stored state back to its roots with the
		// server-updated condition.
		if (Input.GetKeyDown(KeyCode.Alpha1) && Application.isEditor)
		{
			TellRootsToUpdate(LevelManager.Instance.levels[0].levelName, UpdateCondition.OnServerUpdated);
		}
	}

	void UnlockAllMachines()
	{
		// Launching is re-enabled before the sale check, so this happens even when no unlock sale
		// is running.
		AllowMachineLaunching(true);
		if (!TimedSalesHandler.Instance.IsTimedSaleActive(SaleType.TimedSale5_UnlockMachines)) return;
		foreach (KeyValuePair<string, List<MachineDisplayRoot>> mastDispRoot in machineButtons)
		{
			string levelName = mastDispRoot.Key;
			// During the sale, each machine is force-unlocked except download-only ones whose
			// asset isn't loaded yet.
			if (LevelManager.Instance.GetLevelDefinition(levelName).downloadOnly && !LoadRemoteAsset.Instance.AssetLoaded(levelName)) continue;
			{
				// force-unlock this MachineDisplayRoot.
				foreach (MachineDisplayRoot displayRoot in mastDispRoot.Value)
				{
					ForceMachineDisplayUnlock(displayRoot);
				}
			}
		}
	}

	/// <summary>
	/// Each machine is judged by its first root's state. A coming-soon machine counts only if it
	/// was released under 21 days ago. For example, one released 30 days ago fails that check but
	/// still counts if the player's level is below its unlock level.
	/// </summary>
	public bool StillHaveLockedMachines()
	{
		foreach (KeyValuePair<string, List<MachineDisplayRoot>> mastDispRoot in machineButtons)
		{
			MachineLockedInfo lockInfo = mastDispRoot.Value[0].MachineState.LockedState;

			// return true if level is "coming soon" and should be unlocked
			if (lockInfo.ComingSoon)
			{
				string levelName = mastDispRoot.Key;
				LevelDefinition levelDef = LevelManager.Instance.GetLevelDefinition(mastDispRoot.Key);
				if (levelDef != null)
				{
					System.TimeSpan timeSinceRelease = System.DateTime.UtcNow - levelDef.releaseDateTime;
					// logically, we don't want to view anything older than "is new"
					if (timeSinceRelease.TotalDays < 21)
					{
						return true;
					}
				}
			}

			// return true if the player level too low
			if (App.Player.level < lockInfo.UnlockLevel)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Observers are added before the coroutine starts. OnDataReady waits for machinesCreated, and
	/// OnHighRollerChange only walks roots that are already registered.
	/// </summary>
	public void InitializeAndGenerateButtons()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnHighRollerChange");
		StartCoroutine(PopulateMachineButtons());
	}

	void Start()
	{
		AllowMachineLaunching(false);
		RegisterListener();
	}

	void RegisterListener()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "LTOPurchased");
	}

	/// <summary>
	/// Called by name through the notification center; it reapplies sale unlocks and re-enables
	/// launching.
	/// </summary>
	void LTOPurchased()
	{
		UnlockAllMachines();
	}

	void OnDestroy()
	{
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnDataReady");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnHighRollerChange");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "LTOPurchased");
	}

	void OnDataReady(Notification notification)
	{
		if (machinesCreated)
		{
			UpdateAndRefreshAllMachines(UpdateCondition.OnServerUpdated);
		}
	}

	/// <summary>
	/// Also called with a null notification from population and refresh. Each non-high-roller
	/// machine gets a freshly generated payload, so anything ForceMachineDisplayUnlock set on those
	/// roots is replaced.
	/// </summary>
	void OnHighRollerChange(Notification notification)
	{
		bool hrMode = HighRollerManager.isEnabled;
		foreach (KeyValuePair<string, List<MachineDisplayRoot>> mastDispRoot in machineButtons)
		{
			LevelDefinition levelDef = LevelManager.getLevelDefinition(mastDispRoot.Key);
			// High-roller machines keep their normal lock; the others become download-only and not
			// downloaded while the mode is on, which IsLocked treats as locked. With the mode off
			// they keep their own download state.
			if (levelDef.highRollerEnabled) continue;
			MachineStatePayload payload = QueryState(mastDispRoot.Key);
			// For example, a downloaded machine with the mode on: true && false gives Downloaded
			// false, and DownloadOnly false || true gives true.
			payload.LockedState.Downloaded = payload.LockedState.Downloaded && !hrMode;
			payload.LockedState.DownloadOnly = payload.LockedState.DownloadOnly || hrMode;
			foreach (MachineDisplayRoot displayRoot in mastDispRoot.Value)
			{
				displayRoot.UpdateMachineDisplays(payload, UpdateCondition.OnServerUpdated);
			}
		}
	}

	/// <summary>
	/// One payload per entry in EasyMachines, under the same key; only these machines get roots.
	/// </summary>
	Dictionary<string, MachineStatePayload> GetMachineStates()
	{
		Dictionary<string, MachineStatePayload> states = new Dictionary<string, MachineStatePayload>();
		foreach (KeyValuePair<string, LevelDefinition> easyMachPair in LevelManager.Instance.EasyMachines)
		{
			MachineStatePayload payload = GeneratePayload(easyMachPair.Value);
			states.Add (easyMachPair.Key, payload);
		}

		return states;
	}

	/// <summary>
	/// Copies the definition's lock fields and computes the expired, coming-soon, downloaded and
	/// new status at call time. Each call therefore reflects the current download and release
	/// state.
	/// </summary>
	MachineStatePayload GeneratePayload(LevelDefinition levelDef)
	{
		bool timedRelease = levelDef.isTimedRelease;
		string releaseDate = levelDef.releaseDate;
		bool isExpired = LevelManager.isMachineExpired(levelDef);
		bool limitedRelease = levelDef.isLimitedTime;
		string expirationDate = levelDef.expirationDate;
		bool downloadOnly = levelDef.downloadOnly;
		bool downloaded = LoadRemoteAsset.Instance.AssetLoaded(levelDef.levelName);
		bool comingSoon = LevelManager.isMachineComingsoon(levelDef);
		int unlockLevel = levelDef.unlockLevel;

		MachineLockedInfo lockedInfo = new MachineLockedInfo() {
			ComingSoon = comingSoon,
			TimedRelease = timedRelease,
			ReleaseDate = releaseDate,
			IsExpired = isExpired,
			LimitedRelease = limitedRelease,
			ExpirationDate = expirationDate,
			DownloadOnly = downloadOnly,
			Downloaded = downloaded,
			UnlockLevel = unlockLevel
		};

		bool isNew = LevelManager.isMachineNew(levelDef);

		MachineStatePayload payload = new MachineStatePayload(lockedInfo, isNew);

		return payload;
	}

	MachineStatePayload QueryState(string machineName)
	{
		return GeneratePayload(LevelManager.getLevelDefinition(machineName));
	}

	void DownloadMachines()
	{
		// Covers all levels, not only those with roots, and starts a download for each
		// download-only level whose asset isn't loaded.
		foreach (LevelDefinition levelDef in LevelManager.Instance.levels)
		{
			if (levelDef.downloadOnly && !LoadRemoteAsset.Instance.AssetLoaded(levelDef.levelName))
			{
				LoadRemoteAsset.Instance.DownloadBundle(levelDef.levelName, levelDef.bundleVersion);
			}
		}
	}

	public void NotifyMachineDownloaded(string machineName)
	{
		// Rebuilding the payload makes Downloaded reflect the asset that is now loaded.
		MachineStatePayload payload = QueryState(machineName);
		TellRootsToUpdate(machineName, UpdateCondition.OnDownloaded, payload);
	}

	/// <summary>
	/// The high-roller override and then sale unlocks are reapplied after the server state, since
	/// the server state would otherwise overwrite them; the override's fresh payloads come first so
	/// they don't replace the sale unlocks.
	/// </summary>
	void UpdateAndRefreshAllMachines(UpdateCondition condition)
	{
		foreach (KeyValuePair<string, MachineStatePayload> statePair in GetMachineStates())
		{
			TellRootsToUpdate(statePair.Key, condition, statePair.Value);
		}
		OnHighRollerChange(null);
		UnlockAllMachines();
	}

	public LevelDefinition SelectedLevel
	{
		get
		{
			if (null != ClickedDisplay)
			{
				return LevelManager.getLevelDefinition(ClickedDisplay.MachineName);
			}
			return null;
		}
	}

	public void HandleUnlockedMachineClicked(string machineName, MachineDisplayRoot clickedDisplay)
	{
		// Refused while a level is loading, while launching is blocked or while high-roller mode
		// is switching. LaunchLevel sets levelIsLoading and nothing in this class clears it, so
		// later clicks are refused.
		if (levelIsLoading) return;
		if (!allowMachineLaunching) return;
		if (HighRollerManager.isTransitioning) return;

		// since we are likely to be leaving this page with a new level, we don't want to have to wait
		// until we get the update from the server that it's clicked to say it's clicked
		ForceMachineDisplayUnlock(clickedDisplay);

		LaunchLevel(machineName);

		// Set after the launch starts, so SelectedLevel returns this machine from then on.
		ClickedDisplay = clickedDisplay;

		clickedDisplay.UpdateMachineDisplays(UpdateCondition.OnClickedUnlocked);
		NotificationCenter.DefaultCenter.PostNotification(null, "OnLevelLoadingSoon");
	}

	/// <summary>
	/// Unknown names are logged and ignored. Without a state, each root reuses its own stored
	/// MachineState; with one, every root gets the same payload object.
	/// </summary>
	void TellRootsToUpdate(string machineName, UpdateCondition condition, MachineStatePayload machineState = null)
	{
		if (!machineButtons.ContainsKey(machineName))
		{
			D.LogClientError("machineButtons does not contain " + machineName, null);
			return;
		}

		foreach (MachineDisplayRoot displayRoot in machineButtons[machineName])
		{
			if (machineState == null)
			{
				displayRoot.UpdateMachineDisplays(condition);
			}
			else
			{
				displayRoot.UpdateMachineDisplays(machineState, condition);
			}
		}
	}

	void LaunchLevel(string levelName = "")
	{
		LevelManager.Instance.SetCurrentLevel(levelName, true);
		LevelManager.Instance.StartTransitionToLevel();
		// Set right after the transition is requested, which blocks further clicks and tournament
		// launches.
		levelIsLoading = true;
	}

	void ForceMachineDisplayUnlock(MachineDisplayRoot machineRoot)
	{
		// since we are likely to be leaving this page with a new level, we don't want to have to wait
		// until we get the update from the server that it's clicked to say it's clicked
		machineRoot.MachineState.LockedState.ComingSoon = false;
		// The root's stored lock object is changed in place. DownloadOnly and Downloaded are left
		// as they are, so a download-only machine that isn't downloaded stays locked.
		machineRoot.MachineState.LockedState.UnlockLevel = 0;
		machineRoot.MachineState.LockedState.IsExpired = false;
		machineRoot.UpdateMachineDisplays(UpdateCondition.OnServerUpdated);
	}

	public bool isMachineLaunchingAllowed
	{
		get
		{
			return allowMachineLaunching;
		}
	}

	public void AllowMachineLaunching(bool state)
	{
		allowMachineLaunching = state;
	}

	/// <summary>
	/// Returns the first root for the name; the dictionary indexer throws KeyNotFoundException for
	/// a name that has no roots.
	/// </summary>
	MachineDisplayRoot GetAMachineForLevel(string levelName)
	{
		return machineButtons[levelName][0];
	}

	/// <summary>
	/// Credits are removed only after the same guards as a click pass. Then the spend is tracked,
	/// the tournament count is raised and the tournament flags are set before the click path
	/// launches the level.
	/// </summary>
	public static void LaunchTournamentSlot(string levelName, decimal price, bool isFree)
	{
		MachineDisplayRoot md = MachineStateManager.Instance.GetAMachineForLevel(levelName);
		if (null == md) return;
		// Refused as the click would be refused, before any fee is taken.
		if (Instance.levelIsLoading || !Instance.allowMachineLaunching || HighRollerManager.isTransitioning) return;

		PlayerScore.Instance.RemoveCredits(price);

		// The event name carries the truncated price: 12.75 gives the suffix 12, with 12.75 passed
		// as the Amount.
		App.Tracker.track(Events.TOURNAMENT_SPEND + " " + System.Math.Truncate(price).ToString(),
							"Amount", price);

		App.Player.Properties.LifetimeTournaments++;

		CameraManager.Instance.EnableCamerasExcept(CameraManager.Instance.CurrentlyActiveCamera, 0.3f, CameraManager.Instance.CurrentlyActiveGameObject);

		Game.tournamentMode = true;
		Game.wasPlayingTournamentMode = Game.tournamentMode;

		// The normal click path launches the level, now in tournament mode.
		MachineStateManager.Instance.HandleUnlockedMachineClicked(levelName, md);
	}

	/// <summary>
	/// Goes straight to the click path with no pre-check, and switches cameras after that call
	/// whether or not its guards accepted the click.
	/// </summary>
	public static void LaunchBYOCMachine(string levelName)
	{
		MachineDisplayRoot md = MachineStateManager.Instance.GetAMachineForLevel(levelName);

		MachineStateManager.Instance.HandleUnlockedMachineClicked(levelName, md);
		CameraManager.Instance.EnableCamerasExcept(CameraManager.Instance.CurrentlyActiveCamera, 0.3f, CameraManager.Instance.CurrentlyActiveGameObject);
	}

	/// <summary>
	/// Uses the first root for the name and skips the locked check that DoClick makes.
	/// </summary>
	public void ClickAMachine(string levelName)
	{
		MachineDisplayRoot md = machineButtons[levelName][0];
		HandleUnlockedMachineClicked(levelName, md);
	}


}
