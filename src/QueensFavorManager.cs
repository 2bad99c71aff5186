/*
 * Runs a favor meter where spin winnings fill a bar toward a level target. Each filled target
 * raises the player's favor level, adds a randomized credit reward to a session total, and raises
 * the target by level band. Progress is kept in PlayerPrefs and the level in player properties.
 * Spins count down from 50; when they run out, a popup shows rewards if levels were gained, and
 * collecting pays them through PlayerScore and restarts the cycle. Slider targets are queued and
 * Update animates them one at a time over one second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QueensFavorManager : MonoBehaviour 
{
	private static QueensFavorManager _instance;
	public static QueensFavorManager Instance
	{
		// Returns null without logging when no component is in the scene, so callers test it
		// first.
		get
		{
			if(_instance == null) 
			{
				_instance = (QueensFavorManager)FindObjectOfType(typeof(QueensFavorManager));
				if(_instance == null)
				{
					return null;
				}
			}
			return _instance;
		}
	}
	
	public bool debugMsgs;
	
	private static float SLIDER_UPDATE_TIME = 1f;
	private const int featureSpinCount = 50;
	
	private int dataLevel;
	private decimal winningsNeeded;
	private decimal levelCreditReward;
	
	private int playerLevel;
	private int startingLevel;
	private int spinsLeft;
	private decimal winnings;
	private decimal rewardsThisSession;
	
	public UILabel winningsLabel;
	public UILabel levelLabel;
	public UILabel spinsLeftLabel;
	
	public GameObject rewardsPopup;
	public UIPanel helpPopup;
	public UILabel popupInitialLevelLabel;
	public UILabel popupCurrentLevelLabel;
	public UILabel totalRewardsLabel;
	
	public UISlider QFSlider;
	public SliderParticleEffect sliderEffect;
	
	/// <summary>
	/// Slider targets waiting to animate; Update consumes them in order, and a value of exactly 1
	/// marks a completed level.
	/// </summary>
	private List<float> sliderValuesQueue = new List<float>();
	private bool animatingSlider = false;
	private float animationStartValue;
	private DateTime animationStartTime;
	
	private int sliderLevel = 1;

	void Start () 
	{
		// In the lobby the meter stays hidden until the intro has been shown once in a game scene.
		if (hideOnFirstPlayInLobby())
		{
			NGUITools.SetActive(this.gameObject, false);
			return;
		}
		
		// Targets are rebuilt from level 1 by replaying incrementDataLevel up to the loaded level,
		// so player data must load first.
		initFeatureData();
		loadPlayerData();
		setDataLevelToPlayerLevel();
		
		sliderLevel = playerLevel;
		updateQFUI();
		sliderEffect.StopEffect();
		
		showIntroInGameScene();
	}
	
	private void initFeatureData()
	{
		dataLevel = 1;
		winningsNeeded = 1000000;
		levelCreditReward = 50000;
	}
	
	private void loadPlayerData()
	{
		playerLevel = App.Player.Properties.queensFavorLevel;
		winnings = decimal.Parse(PlayerPrefs.GetString("QF_winnings", "0"));
		// Floored at 1 so a saved zero does not resume an exhausted cycle; 50 when nothing is
		// stored.
		spinsLeft = Math.Max(PlayerPrefs.GetInt("QF_spins_left", featureSpinCount), 1);
		startingLevel = PlayerPrefs.GetInt("QF_starting_level", 1);
		rewardsThisSession = decimal.Parse(PlayerPrefs.GetString("QF_session_rewards", "0"));
	}

	public void ResetFavor()
	{
		winnings = 0;
		spinsLeft = featureSpinCount;
		startingLevel = 1;
		rewardsThisSession = 0;
		sliderLevel = playerLevel = App.Player.Properties.queensFavorLevel = 1;
		App.Player.SaveState();
		savePlayerData();
		setDataLevelToPlayerLevel();
		updateQFUI();
	}
	
	private bool hideOnFirstPlayInLobby()
	{
		return Game.currentScene == Game.GameScenes.lobby				// we are in the lobby
			&& !PlayerPrefs.HasKey("QueensFavorIntroduced");			// we don't have intro showed flag
	}
	
	private void showIntroInGameScene()
	{
		if (Game.currentScene == Game.GameScenes.game && !PlayerPrefs.HasKey("QueensFavorIntroduced"))		// we are in the game, and doesn't have showed is stored
		{
			NGUITools.SetActive(helpPopup.gameObject, true);
			PlayerPrefs.SetInt("QueensFavorIntroduced", 1);
			PlayerPrefs.Save();
		}
	}
	
	public void Gain50PercentProgress()
	{
		// Half the current target, truncated, without using a spin: 500,000 of 1,000,000 at level
		// 1.
		addWinnings(Math.Truncate(winningsNeeded / 2), false);
	}
	
	public void Charge75PercentSpins()
	{
		// Integer division leaves a quarter, so 50 becomes 12, never below 1; the zero call then
		// only saves and refreshes.
		spinsLeft = Math.Max(spinsLeft / 4, 1);
		addWinnings(0, false);
	}
	
	private void savePlayerData()
	{
		PlayerPrefs.SetString("QF_winnings", winnings.ToString());
		PlayerPrefs.SetInt("QF_spins_left", spinsLeft);
		PlayerPrefs.SetInt("QF_starting_level", startingLevel);
		PlayerPrefs.SetString("QF_session_rewards", rewardsThisSession.ToString());
	}
	
	private void setDataLevelToPlayerLevel()
	{
		// Targets only build upward, so a lower level first resets to the level 1 values and then
		// replays.
		if (dataLevel > playerLevel)
		{
			initFeatureData();
		}
		while(dataLevel < playerLevel)
		{
			incrementDataLevel();
		}
	}
	
	private void incrementDataLevel()
	{
		// Levels 2 to 5 add 1,000,000 each, so level 3 needs 3,000,000; later bands add larger
		// steps.
		dataLevel++;
		if (dataLevel <= 5)
		{
			winningsNeeded += 1000000;
		}
		else if (dataLevel <= 7)
		{
			winningsNeeded += 2500000;
		}
		else if (dataLevel <= 15)
		{
			winningsNeeded += 5000000;
		}
		else if (dataLevel <= 20)
		{
			winningsNeeded += 10000000;
		}
		else if (dataLevel <= 30)
		{
			winningsNeeded += 25000000;
		}
		else if (dataLevel <= 43)
		{
			winningsNeeded += 50000000;
		}
		else if (dataLevel <= 250)
		{
			winningsNeeded += 100000000;
		}
		else
		{
			winningsNeeded += 1000000000;
		}
		
		decimal multiplier = 1;
		System.Random random = new System.Random();
		// The reward is a random 4.5% to 4.9% of the new target, cut to four significant digits.
		// Example: 3,000,000 × 0.04731234 = 141,937.02; two divisions give 1,419.37 with
		// multiplier 100, rounding gives 1,419, and the reward is 141,900.
		levelCreditReward = (decimal)((random.NextDouble() * 0.004 + 0.045)) * winningsNeeded;
		
		while (levelCreditReward >= 10000)
		{
			levelCreditReward /= 10;
			multiplier *= 10;
		}
		levelCreditReward = Math.Round(levelCreditReward) * multiplier;
		
		if (debugMsgs)
		{
			Debug.LogError("dataLevel set to: " + dataLevel + "; winnings needed: " + winningsNeeded + "; levelCreditReward: " + levelCreditReward);
		}
	}
	
	public void restartSpinCycle()
	{
		spinsLeft = featureSpinCount;
		winnings = 0;
		rewardsThisSession = 0;
		
		// Queuing 0 animates the bar back to empty.
		sliderValuesQueue.Add(0);
		startingLevel = playerLevel;
		
		savePlayerData();
		updateQFUI();
	}
	
	// Pass false on chargeSpin for extra bonuses that shouldn't give a spin
	public void addWinnings(decimal amount, bool chargeSpin = true)
	{
		if (chargeSpin)
		{
			spinsLeft = Math.Max(spinsLeft - 1, 0);
		}
		if (amount != 0)
		{
			winnings += amount;
			
			// A large win can complete several levels; each pass removes one target, adds its
			// reward and raises the target before the next comparison.
			while(winnings >= winningsNeeded)
			{
				// This ratio is at least 1 here, capped at 100.
				sliderValuesQueue.Add(Mathf.Min((float)(winnings / winningsNeeded), 100));
				
				winnings -= winningsNeeded;
				
				rewardsThisSession += levelCreditReward;
				
				App.Player.Properties.IncreaseQueensFavorLevel();
				playerLevel++;
				setDataLevelToPlayerLevel();
			}
			
			sliderValuesQueue.Add((float)(winnings / winningsNeeded));
		}
		
		// With spins used up, gained levels show the rewards popup and the cycle waits for
		// collectRewardsPopup; with none, it restarts at once and pays nothing.
		if (spinsLeft <= 0)
		{
			if (playerLevel > startingLevel)
			{
				NGUITools.SetActive(rewardsPopup, true);
				totalRewardsLabel.text = rewardsThisSession.ToString(Game.numberFormat);
				popupInitialLevelLabel.text = startingLevel.ToString();
				popupCurrentLevelLabel.text = playerLevel.ToString();
			}
			else
			{	// there were no notifications and we shouldn't add any bonus credits, just restart
				restartSpinCycle();
				return;
			}
		}
		
		savePlayerData();
		updateQFUI ();
	}
	
	public void collectRewardsPopup ()
	{
		PlayerScore.Instance.AddCredits(rewardsThisSession, 0, false, true);
		restartSpinCycle();
	}

	public void updateQFUI()
	{
		// While animations are queued, target, level and slider are left to Update so they do not
		// jump ahead of the bar.
		if (sliderValuesQueue.Count == 0)
		{
			winningsLabel.text = "$" + MetricSystem.ConvertCurrencyToMetric(winningsNeeded, 2, 0, 1, 10);
			levelLabel.text = playerLevel.ToString();
			QFSlider.sliderValue = (float)(winnings / winningsNeeded);
		}
		spinsLeftLabel.text = spinsLeft.ToString();
	}
	
	void Update ()
	{
		if(!animatingSlider)
		{
			if(sliderValuesQueue.Count > 0)
			{
				animatingSlider = true;
				animationStartTime = DateTime.Now;
				animationStartValue = QFSlider.sliderValue;
				
				if (debugMsgs)
				{
					Debug.Log("Start Value: " + animationStartValue + ", End Value: " + sliderValuesQueue[0]);
				}
				
				sliderEffect.StartEffect();
			}
		}
		else
		{
			// Wall-clock time drives the step, not Time.deltaTime. Example: from 0.2 toward 0.8,
			// half a second in gives 0.5.
			float diff = (float)(DateTime.Now - animationStartTime).TotalSeconds;
			
			if(diff < SLIDER_UPDATE_TIME)
			{
				QFSlider.sliderValue = ((diff / SLIDER_UPDATE_TIME) * (sliderValuesQueue[0] - animationStartValue)) + animationStartValue;
			}
			else
			{
				QFSlider.sliderValue = sliderValuesQueue[0];
				sliderValuesQueue.RemoveAt(0);
				animatingSlider = false;
				
				// Only an exact 1 wraps the bar to 0 and advances the shown level; the labels then
				// show the current target.
				if(QFSlider.sliderValue == 1)
				{
					QFSlider.sliderValue = 0;
					sliderLevel++;
					
					winningsLabel.text = "$" + MetricSystem.ConvertCurrencyToMetric(winningsNeeded, 2, 0, 1, 10);
					levelLabel.text = sliderLevel.ToString();
				}
				
				sliderEffect.StopEffect();
			}
		}
	}
}
