/*
 * Drives the in-machine tournament HUD for the tournament tied to the current level: prize pool,
 * player points, countdown, a three-row leaderboard around the player, the payout ladder and links
 * to other machines in the tournament. OnEnable finds the tournament and publishes it in a static
 * field that the results popup reads. LateUpdate ticks the clock every frame and refreshes the
 * header, prizes and standings on a timer. When time runs out, it shows the results popup once if
 * the player scored and stayed, and otherwise clears the tournament and closes the HUD. A
 * coroutine slides the panel clip between collapsed and expanded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GlobalTournamentStatsUI : MonoBehaviour
{
	/// <summary>
	/// Shared with TournamentResultsPopUp, which reads it when the popup opens instead of asking
	/// the manager again.
	/// </summary>
	public static BYOCTournament currentBYOCTournament = null;
	
	public UIPanel panel;
	public UILabel prizeMetricLabel;
	public UILabel placeLabel;
	public Ordinal placeOrdinal;
	public UILabel pointsLabel;
	public UILabel timeLabel;
	public TweenScale thumbTweenScale;
	public TweenRotation thumbTweenRotation;
	public TweenPosition hudTweenPos;
	public UISprite bgSprite;
	public Collider trophyCollider;
	public Collider closeCollider;
	public UILabel prizePoolLabel;
	public GameObject gameLogoPrefab;
	public UITable logoTable;
	public UILabel[] positionPlaceLabels = new UILabel[3];
	public Ordinal[] positionOrdinals = new Ordinal[3];
	public UILabel[] positionNameLabels = new UILabel[3];
	public UILabel[] positionPointsLabels = new UILabel[3];
	public UILabel[] prizeLabels = new UILabel[8]; 
	public GameObject[] placePlates = new GameObject[3];
	public List<InGameLoadLevel> miniLogos = new List<InGameLoadLevel>();
	
	public float clipExpanded = 600;
	public float clipCollapsed = -400;
	public float clipSpeed = 10;
	
	public float bgSpriteExpanded = 1106f;
	public float bgSpriteCollapsed = 97f;
	Vector3 bgSpriteScale = new Vector3(1106f, 98f, 1f);
	
	float clipX;
	BYOCTournament currentTournament;
	bool hasShownResults = false;
	TournamentResultsPopUp resultsPopup;
	bool playerLeftTournament = false;
	IEnumerator clipRoutine;
	
	/// <summary>
	/// Seconds until the next data refresh; the first refresh comes after 1.2 s and later ones
	/// every 2 s.
	/// </summary>
	private float updateTime = 1.2f;
	
	void Start()
	{
		resultsPopup = ConnectionlessPopupManager.GetWindow<TournamentResultsPopUp>();
	}
	
	void OnEnable()
	{
		if (MonoSingleton<BYOCTournamentManager>.Instance == null)
		{
			SetActiveUI(false);
			return;
		}
		
		currentTournament = MonoSingleton<BYOCTournamentManager>.Instance.getTournamentForMachine(Game.levelName);
		
		if (currentTournament == null)
		{
			Debug.LogWarning("No ByocTournament for " + Game.levelName + " - " + System.DateTime.Now);
			return;
		}
		
		// Clearing hasShownResults lets a newly found tournament show its own results when it
		// ends.
		currentBYOCTournament = currentTournament;
		hasShownResults = false;
		SetUpHeader();
		SetUpPrizeList();
		SetUpMachines();
	}
	
	void LateUpdate()
	{
		CalculateTime();
		updateTime -= Time.deltaTime;
		
		if (updateTime > 0)
		{
			return;
		}

		SetUpHeader();
		SetUpPrizeList();
		UpdatePlayers();
		
		updateTime = 2;
	}
	
	/// <summary>
	/// The clip moves by clipSpeed units per frame, not per second; 600 to -400 at 10 takes 100
	/// frames. The loop ends because MoveTowards lands exactly on the target.
	/// </summary>
	IEnumerator ClipLerp(float desired)
	{
		clipX = panel.clipRange.x;

		while (clipX != desired)
		{
			clipX = Mathf.MoveTowards(clipX, desired, clipSpeed);
			panel.clipRange = new Vector4(clipX, panel.clipRange.y, panel.clipRange.z, panel.clipRange.w);
			yield return null;
		}
		
		OnClipLerpComplete();
	}

	void OnClipLerpComplete()
	{
		// Only after a full collapse does the background shrink and the trophy become clickable,
		// so the wide background stays behind the clip while it slides.
		if (clipX <= clipCollapsed)
		{
			bgSpriteScale.x = bgSpriteCollapsed;
			bgSprite.transform.localScale = bgSpriteScale;
			trophyCollider.enabled = true;
		}
		
		if (clipX >= clipExpanded)
		{
			closeCollider.enabled = true;
		}
	}
	
	public void LeaveTournament()
	{
		playerLeftTournament = true;
		MonoSingleton<UIBYOCTournmanetHandler>.Instance.CloseTournamenHUD();
	}

	public void CollapseClip()
	{
		// Stopping the running lerp keeps two coroutines from pulling the clip in opposite
		// directions.
		closeCollider.enabled = false;
		if (clipRoutine != null)
		{
			StopCoroutine(clipRoutine);
		}
		clipRoutine = ClipLerp(clipCollapsed);
		StartCoroutine(clipRoutine);
	}

	public void ExpandClip()
	{
		// The background is widened before the slide starts so the content is never clipped over
		// empty space.
		bgSpriteScale.x = bgSpriteExpanded;
		bgSprite.transform.localScale = bgSpriteScale;
		trophyCollider.enabled = false;
		if (clipRoutine != null)
		{
			StopCoroutine(clipRoutine);
		}
		clipRoutine = ClipLerp(clipExpanded);
		StartCoroutine(clipRoutine);
	}
	
	void SetUpHeader()
	{
		if (currentTournament == null)
		{
			return;
		}
		
		decimal prizeAmount = currentTournament.prize;
		prizePoolLabel.text = prizeAmount.ToString(Game.numberFormat);
		prizeMetricLabel.text = MetricSystem.ConvertCurrencyToMetric(prizeAmount, 1, 0, 2, 3);
		pointsLabel.text = currentTournament.playerScore.ToString("#,##0");
	}
	
	void CalculateTime()
	{
		if (currentTournament == null)
		{
			return;
		}
		
		// Latched so the popup or close happens once per tournament, not on every frame after the
		// end.
		if (hasShownResults)
		{
			return;
		}
		
		var timeSpanRemaing = currentTournament.timeEnd - System.DateTime.Now;
		if (timeSpanRemaing.TotalSeconds > 0)
		{
			// Hours come from TotalHours, so they are not wrapped at 24; 27 h 5 m 9 s shows as
			// "27:05:09".
			timeLabel.text = ((int)timeSpanRemaing.TotalHours).ToString() + ":" + timeSpanRemaing.Minutes.ToString("00") + ":" + timeSpanRemaing.Seconds.ToString("00");
		}
		else
		{
			timeLabel.text = "00:00:00";

			if (!hasShownResults)
			{
				hasShownResults = true;
				if (currentTournament.playerScore > 0 && !playerLeftTournament)
				{
					Debug.LogError(transform.root.gameObject.name + " " + transform.root.gameObject.activeSelf);
					OtherWindowsManager.Instance.ShowWindow(resultsPopup.gameObject);
				}
				else
				{	
					MonoSingleton<BYOCTournamentManager>.Instance.clearFinishedTourney(currentTournament);

					if (MonoSingleton<UIBYOCTournmanetHandler>.Instance != null)
					{
						MonoSingleton<UIBYOCTournmanetHandler>.Instance.CloseTournamenHUD();
					}
				}
			}
		}
	}

	public void TweenIn(bool isActive)
	{
		hudTweenPos.Play(isActive);
	}
	
	public void SetActiveUI(bool isActive)
	{
		// Once the player has left, the HUD cannot be shown again while that tournament runs on
		// this machine; a later tournament shows it again. Hiding it still works.
		if (isActive && playerLeftTournament && currentTournament == MonoSingleton<BYOCTournamentManager>.Instance.getTournamentForMachine(Game.levelName))
		{
			return;
		}
		if (isActive)
		{
			playerLeftTournament = false;
		}
		
		NGUITools.SetActive(transform.root.gameObject, isActive);
	}
	
	void UpdatePlayers()
	{
		if (currentTournament == null)
		{
			return;
		}
		
		int playerPlace = currentTournament.getPlayerPlace();
		placeLabel.text = playerPlace.ToString();
		placeOrdinal.SetOrdinalString(playerPlace);

		// The three rows show the places just above, at and below the player; the row that holds
		// the player's own place shows "YOU" and the player's score.
		int place = playerPlace - 1;
		
		for (int i = 0; i < 3; i++)
		{
			// A row whose place is 0 or beyond the field (the bots and the player) is blanked and its
			// plate hidden. This is what happens for the first row when the player is in first place.
			if (place <= 0 || place > currentTournament.botList.Count + 1)
			{
				positionPlaceLabels[i].text = string.Empty;
				positionPointsLabels[i].text = string.Empty;
				positionNameLabels[i].text = string.Empty;
				positionOrdinals[i].SetOrdinalString(0);
				
				if (placePlates[i].activeSelf)
				{
					NGUITools.SetActive(placePlates[i], false);
				}
			}
			else
			{
				positionPlaceLabels[i].text = place.ToString();
				positionPointsLabels[i].text = (playerPlace == place) ? currentTournament.playerScore.ToString("#,##0") : currentTournament.getBotAtPlace(place).score.ToString("#,##0");
				positionNameLabels[i].text = (currentTournament.getPlayerPlace() == place ? "YOU" : "Player " + currentTournament.getBotAtPlace(place).botNumber);
				positionOrdinals[i].SetOrdinalString(place);
				
				if (!placePlates[i].activeSelf)
				{
					NGUITools.SetActive(placePlates[i], true);
				}
			}

			place++;
		}
	}
	
	public IEnumerator CollapseMain(bool hideUI = false)
	{
		// The thumb tweens are played in reverse only if the thumb is visible, and the wait covers
		// the rotation tween's delay plus duration before the HUD is hidden.
		if (thumbTweenScale.transform.localScale.y > .01f)
		{
			thumbTweenScale.Play(false);
			thumbTweenRotation.Play(false);
			yield return new WaitForSeconds(thumbTweenRotation.duration + thumbTweenRotation.delay);
		}
		
		if (hideUI)
		{
			SetActiveUI(false);
		}
		
		yield break;
	}
	
	void SetUpPrizeList()
	{
		if (currentTournament == null)
		{
			return;
		}
		
		decimal lastPayout = 0;
		int labelIndex = 0;
		
		// Checks places 1 to 49 and writes a label only when the payout changes or is zero, until
		// the labels run out. Payouts 100, 50, 50, 20, 0, … give 100, 50, 20, then zeros for the
		// remaining labels.
		for (int i = 1; i < 50; i++)
		{
			decimal amount = currentTournament.getPayoutAtPlace(i);
			if (amount != lastPayout || amount == 0)
			{
				if (labelIndex < prizeLabels.Length)
				{
					prizeLabels[labelIndex].text = amount.ToString("#,##0");
					lastPayout = amount;
					labelIndex++;
				}
			}
		}
	}
	
	void SetUpMachines()
	{
		if (currentTournament == null)
		{
			return;
		}
		
		ClearMiniLogos();
		
		for (int i = 0; i < currentTournament.machineList.Count; i++)
		{
			// The 8-logo limit and the skip of the current machine are checked before each logo is
			// created.
			if (miniLogos.Count >= 8)
			{
				break;
			}
			
			if (!LevelManager.IsMachineTruelyAvailable(currentTournament.machineList[i]) || currentTournament.machineList[i] == Game.levelName)
			{
				continue;
			}
			
			InGameLoadLevel ingameMachine = NGUITools.AddChild(logoTable.gameObject, gameLogoPrefab).GetComponent<InGameLoadLevel>();
			ingameMachine.SetLevel(currentTournament.machineList[i]);
			miniLogos.Add(ingameMachine);
		}
		
		logoTable.Reposition();
	}
	
	/// <summary>
	/// Old logos are destroyed before new ones are made, so each enable rebuilds the list from
	/// scratch.
	/// </summary>
	void ClearMiniLogos()
	{
		if (miniLogos.Count < 1)
		{
			return;
		}
		
		for (int i = 0; i < miniLogos.Count; i++)
		{
			NGUITools.Destroy(miniLogos[i].gameObject);
		}
		
		miniLogos.Clear();
	}
}
