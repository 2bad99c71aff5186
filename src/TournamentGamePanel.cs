using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lobby card for one tournament: name, playable game count, prize pool, players, countdown, and a
/// gold panel that expands to show the machine logos.
/// </summary>
public class TournamentGamePanel : MonoBehaviour 
{
	public UILabel tournamentLabel;
	public UILabel gameCountLabel;
	public UILabel prizePoolLabel;
	public UILabel playersLabel;
	public UILabel timeLeftLabel;
	public UIGrid gameGrid;
	public UISprite goldPanel;
	public GameObject arrowGroup;
	public GameObject plusButton;
	public GameObject minusButton;
	
	public UISprite[] gameSprites = new UISprite[0];
	public UISprite[] shadowSprites = new UISprite[0];
	public GameObject[] logoObjects = new GameObject[0];
	public Vector2 gridWidthLimits = Vector2.zero;
	public Vector2 bgWidthLimits = Vector2.zero;
	
	DateTime timeStamp;
	TimeSpan timeSpanRemaing;
	bool hasInitialized = false;
	List<string> machineNameList = new List<string>();
	string tournamentName = string.Empty;
	
	/// <summary>
	/// The listeners are tied to OnEnable and OnDisable, so an inactive panel never keeps a click
	/// handler.
	/// </summary>
	void OnEnable()
	{
		Register();
	}
	
	void OnDisable()
	{
		Unregister();
	}

	void Update()
	{
		if (!hasInitialized)
		{
			return;
		}

		CalculateTime();
	}
	
	void Register()
	{
		UIEventListener.Get(plusButton).onClick += PlusButton;
		UIEventListener.Get(minusButton).onClick += MinusButton;
	}
	
	void Unregister()
	{
		UIEventListener.Get(plusButton).onClick -= PlusButton;
		UIEventListener.Get(minusButton).onClick -= MinusButton;
	}
	
	public float tweenProgress
	{
		get;
		set;
	}
	
	public void SetUpPanel(string tourneyName, decimal prizePool, int players, DateTime timeLeft, List<string> machineList)
	{
		tournamentLabel.text = tourneyName;
		tournamentName = tourneyName;
		
		int machineCount = 0;
		
		// we will only count toward the number of games the player can play if
		// they can play those games
		foreach (string machineName in machineList)
		{
			if ( LevelManager.IsMachineTruelyAvailable(machineName) )
			{
				machineCount += 1;
			}
		}
		
		gameCountLabel.text = machineCount.ToString();
		prizePoolLabel.text = prizePool.ToString(Game.numberFormat);
		playersLabel.text = players.ToString();
		timeStamp = timeLeft;
		// The list itself is stored, not a copy; LaunchMachine indexes into it later.
		machineNameList = machineList;

		SetActiveGameList(machineList);
		hasInitialized = true;
	}
	
	void SetActiveGameList(List<string> list)
	{
		List<string> activeMachinesList = new List<string>();
		
		// we will only allow the player to see logos for machines that they can play
		foreach (string machineName in list)
		{
			if ( LevelManager.IsMachineTruelyAvailable(machineName) )
			{
				activeMachinesList.Add(machineName);
			}
		}
		
		// Logos fill the slots in order with playable machines only, and any extra slots are
		// hidden. The shadow, logo and game arrays must be at least as long as gameSprites.
		for (int i = 0; i < gameSprites.Length; i++)
		{
			if (i < activeMachinesList.Count)
			{
				NGUITools.SetActive(logoObjects[i], true);
				gameSprites[i].spriteName = activeMachinesList[i];
				gameSprites[i].MakePixelPerfect();
				
				shadowSprites[i].spriteName = gameSprites[i].spriteName; 
				shadowSprites[i].MakePixelPerfect();
			}
			else
			{
				NGUITools.SetActive(logoObjects[i], false);
			}
		}
		
		gameGrid.Reposition();
	}
	
	void CalculateTime()
	{
		timeSpanRemaing = timeStamp - DateTime.Now;
		// Once the end time has passed, the parts here go negative; this method does not clamp
		// them.
		timeLeftLabel.text = ((int)timeSpanRemaing.TotalHours).ToString() + ":" + timeSpanRemaing.Minutes.ToString("00") + ":" + timeSpanRemaing.Seconds.ToString("00");
	}
	
	void TweenFloat(float start, float end, bool forward)
	{
		// The tween starts from the panel's current scale, so reversing partway through carries on
		// smoothly.
		tweenProgress = goldPanel.transform.localScale.x;
		GoTweenConfig config = new GoTweenConfig()
								.floatProp("tweenProgress", end)
								.setEaseType(GoEaseType.QuadOut)
								.onUpdate(tweenUpdate => 
		          						{
											ScaleGoldPanelUI(tweenProgress);
										})
								.onComplete(tweenComplete => 
											{
												OnTweenFloatComplete(forward);
											});
		Go.to(this, 1f, config);
	}
	
	void ScaleGoldPanelUI(float progress)
	{
		// The panel's width is mapped into the range of cell widths. With widths 100..300 and
		// cells 50..150, a width of 200 gives ratio 0.5 and a cell width of 100.
		float ratio = (progress - bgWidthLimits.x) / (bgWidthLimits.y - bgWidthLimits.x);
		goldPanel.transform.localScale = new Vector3(progress, goldPanel.transform.localScale.y, goldPanel.transform.localScale.z);
		gameGrid.cellWidth = (gridWidthLimits.y - gridWidthLimits.x) * ratio + gridWidthLimits.x;
		gameGrid.Reposition();
		arrowGroup.transform.localPosition = new Vector3(progress, 0f, 0f);
	}
	
	void OnTweenFloatComplete(bool forward)
	{
		NGUITools.SetActive(minusButton, forward);
		NGUITools.SetActive(plusButton, !forward);
		// Values snap to their exact ends, so easing never leaves the panel just short of its
		// limit.
		goldPanel.transform.localScale = new Vector3(forward ? bgWidthLimits.y : bgWidthLimits.x, goldPanel.transform.localScale.y, goldPanel.transform.localScale.z);
		gameGrid.cellWidth = forward ? gridWidthLimits.y : gridWidthLimits.x;
		gameGrid.Reposition();
		arrowGroup.transform.localPosition = new Vector3(forward ? bgWidthLimits.y : bgWidthLimits.x, 0f, 0f);
	}
	
	void MinusButton(GameObject sender)
	{
		Go.killAllTweensWithTarget(this);
		TweenFloat(goldPanel.transform.localScale.x, bgWidthLimits.x, false);
	}
	
	void PlusButton(GameObject sender)
	{
		Go.killAllTweensWithTarget(this);
		TweenFloat(goldPanel.transform.localScale.x, bgWidthLimits.y, true);
	}

	public void LaunchMachine(int index)
	{
		// we do two things here to avoid trying to launch a machine the player cannot play:
		// 1) at time of request, slip positions forward if the index resolves us to a machine 
		//    that the player cannot play
		// 2) at time of machine enumeration, we skip over ones that are not (currently, truely) 
		//    available
		
		// first find out if we need to add to the index because one of the
		// machines up to that one cannot be played.
		//
		// NOTE: by doing this on the index position up TO and including this position, we ensure
		//       we will return a playable machine
		for (int i = 0; (i <= index) && (i < machineNameList.Count); ++i)
		{
			if (LevelManager.IsMachineTruelyAvailable(machineNameList[i]) == false)
			{
				++index;
			}
		}
		
		// From the main menu the machine starts directly; inside a machine the current level has
		// to go through a transition.
		if (Game.currentScene == Game.GameScenes.mainMenu)
		{
			MachineStateManager.LaunchBYOCMachine (machineNameList[index]);
		}
		else
		{
			LevelManager levelManager = LevelManager.Instance;
			
			if (levelManager == null)
			{
				Debug.LogError("Cannot switch machines when starting the game scene in editor, start from the main menu first");
			}
			else
			{
				MonoSingletonSelfGenerating<SlotsEngine>.Instance.AddOverlay();
				
				levelManager.loadLevelDelay = 1.5f;
				
				levelManager.SetCurrentLevel (machineNameList[index], true);
				levelManager.StartTransitionToLevel ();
				
				// Hide the spin buttons since we want to leave the machine
				MonoSingleton<GameControlUI>.Instance.HideSpinControls();
				
				NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelLoadingSoon", new Hashtable());
			}
		}
	}
}
