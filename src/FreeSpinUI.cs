using UnityEngine;

/// <summary>
/// The free spins screens: the start bar with the spins won (its button starts them), the status
/// bar while they run (spins left, credits won, 2X/3X labels), the results at the end, and the
/// machine-specific choices and star bars. The player's credits display is held during free spins
/// and let go when the results are continued.
/// </summary>
public class FreeSpinUI : MonoSingleton<FreeSpinUI>
{
	public FreeSpinStartBar freeSpinStartBar;
	public FreeSpinStatusBar freeSpinStatusBar;
	public FreeSpinResults freeSpinResults;

	[Header("Machine specific")]
	[Tooltip("Filled by free spin symbols on FiveStar machines")]
	public FiveStarFillBar fiveStarsFillBar;
	[Tooltip("Filled by free spin symbols during free spins on ReelsOne and tumbling machines")]
	public BonusStarsBar bonusStarsBar;
	public BirthdayPartyChoiceSelection birthdayPartyChoice;
	[Tooltip("The prize choice shown when free spins are won; none when not set")]
	public GameObject prizeSelection;
	public PlayerCurrencyStatView playerCurrencyStatView;

	private bool freeSpinsRunning;
	private decimal totalWon;

	public bool hasPrizeSelection
	{
		get { return prizeSelection != null; }
	}

	/// <summary>
	/// True while the prize choice is showing.
	/// </summary>
	public bool isChoosingPrize
	{
		get { return prizeSelection != null && prizeSelection.activeSelf; }
	}

	private SlotMachine Machine
	{
		get { return MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine; }
	}

	void Start()
	{
		UIEventListener.Get(freeSpinResults.continueButton.gameObject).onClick += OnResultsContinued;
	}

	/// <summary>
	/// Shows the start bar with the free spins waiting.
	/// </summary>
	public void ShowFreeSpinWindow()
	{
		freeSpinStartBar.spinsStartLabel.text = Machine.GetTokenCount(SlotMachine.SpinType.FREESPIN).ToString();
		NGUITools.SetActive(freeSpinStartBar.gameObject, true);
		MonoSingleton<GameControlUI>.Instance.HideSpinControls();
	}

	/// <summary>
	/// The start bar's button: a new set of free spins shows the status bar from zero won, holds
	/// the credits display and starts the free spins music; then the first spin starts.
	/// </summary>
	public void OnStartFreeSpinPressed()
	{
		freeSpinStartBar.CloseAnimation();

		if (!freeSpinsRunning)
		{
			freeSpinsRunning = true;
			totalWon = 0;
			NGUITools.SetActive(freeSpinStatusBar.gameObject, true);
			freeSpinStatusBar.spinsTotalWonLabel.SetText(totalWon);
			if (playerCurrencyStatView)
			{
				playerCurrencyStatView.HoldDisplayValue(true);
			}
			if (LevelManager.CurrentLevel != null && LevelManager.CurrentLevel.soundSet != null)
			{
				SoundManager.Play(LevelManager.CurrentLevel.soundSet.freeSpinsMusic, true);
			}
		}
		UpdateFreeSpinsRemaining();

		MonoSingleton<ReelsManager>.Instance.SpinButtonPressed();
	}

	public void UpdateFreeSpinsRemaining()
	{
		freeSpinStatusBar.spinsRemainingLabel.text = Machine.GetTokenCount(SlotMachine.SpinType.FREESPIN).ToString();
	}

	/// <summary>
	/// Adds the free spin's win to the credits won in this set.
	/// </summary>
	public void UpdateFreeSpinsText()
	{
		totalWon += Machine.finalCreditPayout;
		freeSpinStatusBar.spinsTotalWonLabel.SetText(totalWon);
		UpdateFreeSpinsRemaining();
	}

	/// <summary>
	/// The last free spin has ended: the status bar goes and the results show what the set won.
	/// </summary>
	public void EndFreeSpin()
	{
		freeSpinsRunning = false;
		SoundManager.StopMusic();
		NGUITools.SetActive(freeSpinStatusBar.gameObject, false);
		if (bonusStarsBar)
		{
			bonusStarsBar.ResetStars();
		}

		freeSpinResults.spinsResultsLabel.text = totalWon.ToString(Game.numberFormat);
		freeSpinResults.continueButton.isEnabled = true;
		NGUITools.SetActive(freeSpinResults.gameObject, true);
	}

	void OnResultsContinued(GameObject sender)
	{
		NGUITools.SetActive(freeSpinResults.gameObject, false);
		MonoSingleton<GameControlUI>.Instance.FinishSpinResults();
	}

	public void ShowChoosePrize()
	{
		NGUITools.SetActive(prizeSelection, true);
	}

	public void ShowBirthdayPartyChoice()
	{
		birthdayPartyChoice.Show();
	}

	public void Spin2xLabelSetActive(bool state)
	{
		NGUITools.SetActive(freeSpinStatusBar.freeSpin2XLabel, state);
	}

	public void Spin3xLabelSetActive(bool state)
	{
		NGUITools.SetActive(freeSpinStatusBar.freeSpin3XLabel, state);
	}
}
