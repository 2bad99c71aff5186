/*
 * Shows which kinds of locked symbols sit on the machine's grid, alongside the respin token count.
 * Awake registers for spin-start and spin-end notifications. A spin start refreshes only the
 * respin count, while a spin end also rescans the machine's lock grid. OnEnable hides all three
 * lock indicators, so they stay hidden until the next spin end rescans the grid.
 */
using UnityEngine;

public class FreeSpinLockedSymbolsIndicator : MonoBehaviour 
{
	public Transform unlockedWild;
	public Transform unlockedHigh;
	public UILabel lockedIn;
	public UILabel respinsRemaining;

	public void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinStarted");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinEnded");
	}

	public void OnEnable()
	{
		NGUITools.SetActive(unlockedWild.gameObject, false);
		NGUITools.SetActive(unlockedHigh.gameObject, false);
		NGUITools.SetActive(lockedIn.gameObject, false);
	}

	public void OnSpinEnded(Notification notification)
	{
		RefreshLocked();
	}

	public void OnSpinStarted()
	{
		UpdateRemainingRespins();
	}

	public void RefreshLocked()
	{
		UpdateRemainingRespins();
		bool lockedHighs = false;
		bool lockedWilds = false;
		// A locked wild sets the wild flag, and a locked symbol of any other kind sets the high
		// flag, so both indicators can show at once.
		for (int reelIndex = 0; reelIndex < SlotsEngine.Instance.machine.numberOfReels; reelIndex++)
		{
			for (int rowIndex = 0; rowIndex < SlotsEngine.Instance.machine.numberOfRows; rowIndex++)
			{
				if (SlotsEngine.Instance.machine.symbolsLocked[reelIndex, rowIndex] == true)
				{
					if (SlotsEngine.Instance.machine.GetSymbol(reelIndex, rowIndex) == SlotMachine.SYMBOL_WILD)
					{
						lockedWilds = true;
					}
					else
					{
						lockedHighs = true;
					}
				}	
			}
		}
		NGUITools.SetActive(unlockedHigh.gameObject, lockedHighs);
		NGUITools.SetActive(unlockedWild.gameObject, lockedWilds);
		// The locked-in label shows whenever either kind of symbol is locked.
		NGUITools.SetActive(lockedIn.gameObject, lockedHighs || lockedWilds ? true : false);
	}


	private void UpdateRemainingRespins()
	{
		// Unity's object check lets the count update be skipped when no label is assigned.
		if (respinsRemaining)
		{
			respinsRemaining.text = SlotsEngine.Instance.machine.GetTokenCount(SlotMachine.SpinType.RESPIN).ToString();
		}
	}

	public void Show()
	{
		NGUITools.SetActive(this.gameObject, true);
	}
	
	public void Hide()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
}
