/*
 * Keeps an NGUI popup list of bet amounts in step with the slots engine's current bet level. The
 * choices come from the Economy bet table, shown either as raw bet levels or as the machine's play
 * price for each level, and a selection is matched by that exact string. A user pick goes from the
 * popup's item event to the engine's SetBetLevel, while the plus and minus buttons step the engine
 * directly and then post a notification. SetText refreshes the shown label; once the first
 * LateUpdate has run, it also plays the highlight tweens and a raise or lower sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class BetPopupList : MonoBehaviour
{
	public static bool debugLog = false;
	static BetPopupList _instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; while no instance exists in the
	/// scene it returns null and searches again on the next access.
	/// </summary>
	public static BetPopupList Instance
	{
		get	{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BetPopupList>();
			}
			return _instance;
		}	
	}
	
	// used by the bet change animation
	public UITweener betHighlight1;
	public UITweener betHighlight2;
	public UIPanel betChangedPanelActivate;
	public UILabel betPopupLabel;
	public bool displayMultipliedBets;
	LimitIntLabelTextSize LILT;
			
	private UIPopupList _betPopupList;
	/// <summary>
	/// Fetched from this same GameObject, so the popup list component must sit beside this script.
	/// </summary>
	public UIPopupList betPopupList
	{
		get
		{
			if (_betPopupList == null)
			{
				_betPopupList = gameObject.GetComponent<UIPopupList>();
			}
			return _betPopupList;
		}
	}
	
	public void Awake()
	{
		LILT = betPopupLabel.GetComponent<LimitIntLabelTextSize>();
		betPopupList.onItemPressed += OnItemPressed;
	}
	
	public void Start()
	{
		betPopupList.highlightColor = LevelManager.CurrentLevel.buttons;
		// The background keeps the level's RGB but its alpha is raised to at least 0.8, e.g. a
		// level alpha of 0.5 becomes 0.8 while 0.9 is kept.
		betPopupList.backgroundColor = new Color(LevelManager.CurrentLevel.background.r, LevelManager.CurrentLevel.background.g, LevelManager.CurrentLevel.background.b, Mathf.Max(LevelManager.CurrentLevel.background.a, 0.8f));
	}
	
	void OnEnable()
	{
		// Rebuilds the items and picks the first, then reselects the engine's actual bet, then
		// refreshes the label; the reselection must come after the rebuild because it looks the
		// bet up in the new list.
		UpdateBetPopupChoices();
		UpdateBetSelection();
		SetText();
	}
	
	bool initialized = false;
	/// <summary>
	/// The first LateUpdate calls SetText before initialized is set, so label changes made until
	/// then only record lastBet, with no effect or sound.
	/// </summary>
	void LateUpdate()
	{
		if(!initialized)
		{
			SetText();
			initialized = true;
		}
	}
	
	decimal lastBet = 0;
	private string minBetString = "0.10";
	public void OnItemPressed(string item)
	{
		if (debugLog) Debug.Log("BetPopupList - USER PRESSED "+item);
		// The index is used directly in Economy's bet table, which relies on MakeBetList producing
		// one item per bet in the same order.
		int selIndex = betPopupList.GetSelectedIndex();
		if (selIndex < 0)
		{
			Debug.LogError("Selection not found in bet list: "+item);
		}
		else
		{
			decimal bet = Economy.getBet(selIndex);
			// The highlight plays only when the picked bet differs from the engine's level;
			// picking the same bet is still applied and tracked.
			if (bet != MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection)
			{
				PlayBetChangedEffect();
			}
			
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.SetBetLevel(bet);
			
			PlayerScore.Instance.ClearNewBetAvailable();
			
			TrackBetChange();
			if (debugLog) Debug.LogError("BetPopupList - Bet Changed by user: "+bet);
		}
	}
				
	public void OnClick()
	{
		UpdateBetPopupChoices(false); // don't change to minimum if we're reopening the menu
	}
	
	public void OnDestroy()
	{
		if (betPopupList)
		{
			betPopupList.onItemPressed -= OnItemPressed;
		}
	}
	
	public void UpdateBetPopupChoices(bool selectMin = true)
	{
		if (debugLog) Debug.LogError("BetPopupList - UPDATE BET POPUP CHOICES");
		if (betPopupList)
		{
			betPopupList.items = MakeBetList();
			// With selectMin the first item, the bet at Economy index 0, is chosen; otherwise the
			// engine's current bet is looked up again in the new list.
			if (selectMin && betPopupList.items.Count > 0)
			{
				betPopupList.selection = betPopupList.items[0];
			}
			else
			{
				UpdateBetSelection();
			}
		}
	}
	
	public void UpdateBetSelection(bool softChange = true)
	{
			string betAmount;
			// Built with the same Game.numberFormat and the same raw-or-play-price choice as
			// MakeBetList, because Contains below needs an exact string match.
			if(displayMultipliedBets)	betAmount = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.PlayPriceForBetLevel(MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection).ToString(Game.numberFormat);
			else betAmount = MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection.ToString(Game.numberFormat);
			
			if (debugLog) Debug.LogError("BetPopupList - UpdateBetSelection thinks betAmount is "+betAmount);
		
			if(betPopupList != null)
			{
				if((betPopupList.items.Count > 0))
				{
					if (betPopupList.items.Contains(betAmount))
					{
						// softChange selects through SelectWithoutNotifying; false assigns
						// selection directly instead.
						if (softChange)
							betPopupList.SelectWithoutNotifying(betAmount);
						else
							betPopupList.selection = betAmount;
					}
					else
					{
						if (debugLog) Debug.LogError("BetPopupList - Bet of "+betAmount+" not found in bet list : ("+betPopupList.GetItemsAsString()+") . Falling back on highest bet ("+betPopupList.items[betPopupList.items.Count-1]+")  softChange: "+softChange);
						// A bet that is not in the list falls back to the last item.
						if (softChange)
							betPopupList.SelectWithoutNotifying(betPopupList.items[betPopupList.items.Count-1]);
						else
							betPopupList.selection = betPopupList.items[betPopupList.items.Count-1];
					}
				}
			}

		if (betPopupLabel && LILT)
			LILT.checkLabelDigits();
	}
	
	
	
	public void SetText()
	{
		decimal textAmount;
		if(displayMultipliedBets) textAmount = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.PlayPriceForBetLevel(MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection);
		else textAmount = MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection;
		if (debugLog) Debug.LogError("BetPopupList - SetText: "+textAmount);
					
		string newText;
		// Metric display uses MetricSystem's conversion instead of numberFormat, so the label can
		// differ from the popup item strings.
		if (!Game.useMetricDisplay)
		{
			newText = textAmount.ToString(Game.numberFormat);
		}
		else
		{
			newText = MetricSystem.ConvertCurrencyToMetric(textAmount);
		}
		
		if(betPopupLabel.text != newText)
		{
			if(initialized)
			{
				PlayBetChangedEffect();
				// The sound needs a previous nonzero bet: going from 0 to 1 plays nothing, from 1
				// to 2 plays the raise sound and from 2 to 1 the lower sound.
				if(textAmount > lastBet && lastBet > 0)
					PlayBetChangedSound(true);
				else if (textAmount < lastBet && lastBet > 0)
					PlayBetChangedSound(false);
			}
			lastBet = textAmount;
		}
		
		betPopupList.SetLabelText(newText);
		
		if (betPopupLabel && LILT)
			LILT.checkLabelDigits();
	}
	
	public void PlayBetChangedSound(bool betRaised)
	{
		MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.PlaySound(betRaised ? MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.controls.betRaised : MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.controls.betLowered, "UI");
	}
	
	public List<string> MakeBetList()
	{
		// Percentage bets are recalculated first so the count and the values read in the loop are
		// current.
		Economy.recalcPercentageBets();
		List<string> betList = new List<string>();
					
		for (int i=0; i<Economy.getBetCount(); i++)
		{
			if(!displayMultipliedBets)
			{
				betList.Add(Economy.getBet(i).ToString(Game.numberFormat));
			}
			else
			{
				betList.Add(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.PlayPriceForBetLevel(Economy.getBet(i)).ToString(Game.numberFormat));
			}
		}
		
		return betList;
	}
	
	private bool firstBetChangeEver = true;
	private void TrackBetChange()
	{
		// Only a new player's first change in this object's lifetime goes to the first-time event,
		// whose name carries the bet level; every other change is logged as a gameplay change.
		if (App.Player.isNew == false)
		{
			firstBetChangeEver = false;
		}
		
		if (firstBetChangeEver)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Count", "1");
			App.Tracker.track(Events.CHANGE_BET_FTUX+ " " + MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection, param, false);
			firstBetChangeEver = false;
		}
		else
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
		    param.Add("Bet Selected", MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection);
			App.Tracker.track(Events.GAMEPLAY_CHANGE_BET, param, false);
		}
	}
	
	public void PlayBetChangedEffect()
	{
		if(betHighlight1)
		{
			// Reset before Play restarts each tween from its start even when it is mid-animation.
			betHighlight1.Reset();
			betHighlight1.Play(true);
		}
		if(betHighlight2)
		{
			betHighlight2.Reset();
			betHighlight2.Play(true);	
		}
	}
	
	public void BetPlusButton()
	{
		// At or above the bet at the last index, the bet wraps round to index 0 instead of
		// incrementing.
		if(MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection >= Economy.getBet(Economy.getBetCount()-1))
		{
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.SetBetLevel(Economy.getBet(0));
		}
		else
		{
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.IncrementBet();
		}
		OnBetSelectionChange(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.currentPlayPrice.ToString());
		
		if (ButtonAutoSpin.Instance)
			ButtonAutoSpin.Instance.CancelAutoSpin(); // cancel auto spinning when user changes bet levels
	}
	
	public void BetMinusButton()
	{
		// At or below the bet at index 0, the bet wraps round to the last index.
		if(MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection <= Economy.getBet(0))
		{
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.SetBetLevel(Economy.getBet(Economy.getBetCount()-1));
		}
		else
		{
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.DecrementBet();
		}
		OnBetSelectionChange(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.currentPlayPrice.ToString());
		
		if (ButtonAutoSpin.Instance)
			ButtonAutoSpin.Instance.CancelAutoSpin(); // cancel auto spinning when user changes bet levels
	}
	
	public void OnBetSelectionChange(string selected)
	{
		// Observers are notified first; then the change-bet panel is shown if it is hidden, or its
		// tip is refreshed if it is already showing.
		NotificationCenter.DefaultCenter.PostNotification(this, "OnBetSelectionChange");
		
		if(betChangedPanelActivate)
		{
			if(!betChangedPanelActivate.gameObject.activeSelf)
				NGUITools.SetActive(betChangedPanelActivate.gameObject, true);
			else if(UIChangeBetTipInfo.Instance != null)
				UIChangeBetTipInfo.Instance.Refresh();
		}
		
	}
}
