/*
 * Tracks a bible count and a jackpot pot for each machine, in arrays indexed like LevelManager's
 * level list and persisted through the player's properties under each level name. Every add writes
 * all machines back and saves player state at once. After each spin, and on the first UI init, it
 * checks whether the current machine has reached BIBLES_TO_JACKPOT and shows the popup if so;
 * collecting pays the pot and zeroes both values for that machine. machineNum, set by init and by
 * each add call, decides which machine the labels, popup and payout use.
 */
using UnityEngine;

public class BibleJackpot : MonoBehaviour
{
	public const string id = "BibleJackpot";

	public static int DEFAULT_AMOUNT = 0;
	public static int DEFAULT_BIBLES = 0;
	public static int BIBLES_TO_JACKPOT = 16;
	
	public static string[] machinesName;
	decimal[] machinesJackpot;
	decimal[] machinesBibles;
	
	public UILabel numberOfBiblesLabel;
	public UILabel jackpotAmountLabel;
	public UILabel bibleJackpotPopupAmountLabel;
	public GameObject bibleJackpotPopup;
	public ParticleSystem starsExplosionPS;
	public ParticleSystem bibleExplosionPS;
	
	bool initialCheckDone = false;
	
	int machineNum;

	float displayExp = -0.01f;

	bool hasStarted;

	void Start () {
		hasStarted = true;
		load();
		displayExp = -0.01f;

		InstantiatorManager.RegisterInstance (id, this);
	}

	private void OnDataReady() {
		// Data that arrives before Start is ignored, since Start loads it anyway; later arrivals
		// reload the values and write them straight back.
		if (!hasStarted) {
			return;
		}
		load();
		save();
	}

	void Update () {
	}
	
	void Awake() {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinEnded");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
		// Names follow the order of LevelManager.levels, so an array index is also a level index.
		machinesName = new string[LevelManager.Instance.levels.Length];
		int i=0;
		foreach (LevelDefinition ld in LevelManager.Instance.levels)
		{
			machinesName[i] = ld.levelName;
			i++;
		}
		
		machinesJackpot = new decimal[machinesName.Length];
		for(int j=0; j<machinesJackpot.Length; j++)
			machinesJackpot[j] = 0;
		machinesBibles = new decimal[machinesName.Length];
		for(int j=0; j<machinesBibles.Length; j++)
			machinesBibles[j] = 0;
		
		initialCheckDone = false;
		
		// machineNum is still 0 here, so this first check looks at the first level only.
		updateSpinResult();
	}
	
	public void load() {
		if (LevelManager.Instance == null)
		{
			return;
		}

		if (App.Storage == null)
		{
			return;
		}
		
		for(int i=0; i<LevelManager.Instance.levels.Length; i++) {
			string name = machinesName[i];
			machinesJackpot[i] = App.Player.Properties.GetBibleJackpotAmount(name);
			machinesBibles[i] = App.Player.Properties.GetBibleJackpotBibles(name);
		}
	}
	
	public void save() {
		if (LevelManager.Instance == null)
        {
            Debug.LogError("LevelManager.Instance is null when trying to save Bible Jackpot");
            return;
        }
        if (App.Storage == null || App.Player == null)
        {
            Debug.LogError("DataHandler is null or Player is null, likely due to a native crash.");
            return;
        }
		
		for(int i=0; i<LevelManager.Instance.levels.Length; i++) {
			App.Player.Properties.SetBibleJackpot(machinesName[i], machinesJackpot[i], machinesBibles[i]);
		}
        App.Player.SaveState();
	}
	
	public void initBibleJackpotUI(int machineNo) {
		Debug.Log("Init Bible Jackpot");
		machineNum = machineNo;
		updateUI();
		
		if(initialCheckDone == false)
		{
			updateSpinResult();
			initialCheckDone = true;
		}
	}
	
	public void updateUI() {
		// Bibles show as a whole count over the target, e.g. 7 gives 7/16; a nonzero pot gets NGUI
		// colour markup on the dollar sign, while zero shows as plain $0.00.
		numberOfBiblesLabel.text = machinesBibles[machineNum].ToString("F0") + "/" + BIBLES_TO_JACKPOT;
		if(machinesJackpot[machineNum] != 0) {
			jackpotAmountLabel.text = "[cccccc]$[-]"+machinesJackpot[machineNum].ToString("#,##0.00");
		}
		else
		{
			jackpotAmountLabel.text = "$0.00";
		}
	}
	
	public decimal getMachineJackpot(int machineNo) {
		return machinesJackpot[machineNo];
	}
	
	public decimal getMachineBibles(int machineNo) {
		return machinesBibles[machineNo];
	}
	
	public void addMachineJackpot(int machineNo, decimal amount) {
		machineNum = machineNo;
		machinesJackpot[machineNo] = machinesJackpot[machineNo] + amount;
		save();
	}
	
	public void addMachineBibles(int machineNo) {
		machineNum = machineNo;
		machinesBibles[machineNo] = machinesBibles[machineNo] + 1;
		save();
	}
	
	void OnSpinEnded() {
		updateSpinResult();
	}
	
	private void updateSpinResult() {
		// The popup opens whenever the count is at or above the target, so it reappears after
		// every spin until the pot is collected.
		if (machinesBibles[machineNum] >= BIBLES_TO_JACKPOT) {
			NGUITools.SetActive(bibleJackpotPopup, true);
			bibleExplosionPS.Play();
			starsExplosionPS.Play();
			bibleJackpotPopupAmountLabel.text = "[cccccc]$[-]"+machinesJackpot[machineNum].ToString("#,##0.00");
		}
		
		// Invoked by name after 0.4 seconds, so renaming updateUI silently stops this refresh.
		Invoke("updateUI", 0.4f);
	}
	
	void onBibleCollect() {
		NGUITools.SetActive(bibleJackpotPopup, false);
		handleBibleJackpot();
		// Posted after the payout and the reset of this machine's values.
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
	}
	
	void resetBibles() {
		machinesJackpot[machineNum] = 0;
		machinesBibles[machineNum] = 0;
		save();
		updateUI();
	}
	
	public void handleBibleJackpot() {
		decimal amount = machinesJackpot[machineNum];
		PlayerScore.Instance.AddCredits(amount, 0.8f, false, true);

		// The pot is reset at once, so a spin or a machine change during the 0.8 second credit
		// animation neither loses its contribution nor resets another machine.
		resetBibles();
	}
	
}
