/*
 * Shows the level map as pages of nodesPerMap levels, cycling through the MapProgress objects in
 * mapList. OnEnable reads the player's level, and GetStartingMap walks page by page to the one
 * holding that level. PageRight and PageLeft shift levelIndex by a page and call PageOver, which
 * wraps pageIndex and updates the page counter, character and arrows; YieldActivate then swaps in
 * the new map after a delay. Opening and closing go through CameraManager and MapHandler, and the
 * level-up flow reveals a claim button that gates OpenLevelUp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapManager : MonoBehaviour {
	
	public Camera camera;
	public bool autoTurnOffMap = true;
	public float nextPageTime = 0.5f;
    public System.Collections.Generic.List<MapProgress> mapList = new System.Collections.Generic.List<MapProgress>();
	public UnityEngine.Collider leftButton;
	public UnityEngine.GameObject leftButtonObject;
	public UnityEngine.Collider rightButton;
	public UnityEngine.GameObject rightButtonObject;
	public UnityEngine.GameObject claimButton;
	public UnityEngine.GameObject levelUpText;
	public UnityEngine.GameObject levelUpWindow;
	public UILabel bannerLabel;//map name	
	public TweenAlpha internalMapFade;
	private GameObject externalMapFade;
	public UnityEngine.GameObject characterNode;
	public UnityEngine.GameObject closeButton;
	public UnityEngine.GameObject idolAniGroup;
	public TweenPosition idolAniTP;
	public UILabel idolDetailsLabel;
	public UnityEngine.GameObject continueButton;
	public UnityEngine.GameObject idolCollectedGroup;
	public UISprite idolCollectedSprite;
	public UILabel idolCollectedLabel;
	public ParticleSystem idolCollectedEffect;	
	
	public static Vector3 levelPosition = Vector3.zero;
	public static int playerLevel = 1;
	public static int nodesPerMap = 10;
	[HideInInspector]
	public bool moveChar = true;
	/// <summary>
	/// Static so UpdateCharacterPosition can move it without an instance; it is only set in Awake,
	/// so that call needs an Awake to have run.
	/// </summary>
	public static GameObject character = null;	
	
	private MapProgress currentMap;
	/// <summary>
	/// First level on the page being shown, counted from 1: page 0 starts at 1, the next at 1 +
	/// nodesPerMap = 11.
	/// </summary>
	private int levelIndex = 1;
	private int pageIndex;
	/// <summary>
	/// Counts the page being viewed from the start of the map; the character and the right arrow
	/// appear once it reaches the player's page.
	/// </summary>
	private int totalPages;
	
	void Awake()
	{		
		character = characterNode;	
		
		if (Application.isEditor)
			return;
	}
	
	void OnEnable()
	{
		if (closeButton && leftButtonObject && rightButtonObject)
		{
			NGUITools.SetActive(closeButton, !moveChar);
			NGUITools.SetActive(leftButtonObject, !moveChar);
			NGUITools.SetActive(rightButtonObject, !moveChar);
		}
		if (idolAniGroup)
			NGUITools.SetActive(idolAniGroup, false);
		if (continueButton)
			NGUITools.SetActive(continueButton, false);
		if (idolCollectedGroup)
			NGUITools.SetActive(idolCollectedGroup, false);
		NGUITools.SetActive(claimButton, false);
		externalMapFade = GameObject.FindWithTag("externalMapFade");		
		playerLevel = App.Player.level;
		
		currentMap = mapList[0];
		GetStartingMap();
		
		// Assigned after GetStartingMap so the steps PageOver added while searching are replaced;
		// level 25 gives 24 / 10 = 2, the player's page.
		totalPages = (playerLevel - 1) / nodesPerMap;
		if (leftButtonObject && rightButtonObject && !moveChar)
			rightButtonObject.SetActive(false);
	}
	
	void OnDisable()
	{
		if (internalMapFade != null)
		{
			internalMapFade.to = 0.0f;
			internalMapFade.from = 1.0f;
			internalMapFade.duration = 0.6f;		
		}
		
		// Hides the current map and returns to page 0, so the next OnEnable searches from the
		// first page again.
		ResetPageIndex();
		// A page change cut short by the disable never re-enables the arrows, so it is done here.
		leftButton.enabled = true;
		rightButton.enabled = true;
	}
	
	public static void UpdateCharacterPosition(Vector3 pos)
	{
		character.transform.position = new Vector3(pos.x, pos.y, character.transform.position.z);
	}

	public void MapManagerTurnOn()
	{
		ActivateMap(true);
	}
	
	public void MapManagerTurnOff()
	{
		ActivateMap(false);
	}
	
	public void PlayAlphaTween()
	{
		if (internalMapFade != null)
		{
			internalMapFade.duration = 0.3f;
			internalMapFade.to = 1.0f;
			internalMapFade.from = 0.0f;
			internalMapFade.Reset();
			internalMapFade.Play(true);
		}	
		
		if (autoTurnOffMap)
		{
			// Invoked by name 0.2s later, while the 0.3s fade is still running; renaming
			// MapManagerTurnOff breaks this call.
			Invoke("MapManagerTurnOff", 0.2f);
		}
	}	
	
	void DisplayClaimAndLevel()
	{
		// Every tenth level (10, 20, ...) takes the idol path; other levels go straight to the
		// level-up text.
		if (playerLevel % 10 != 0)
		{
			//level - no idol
			StartCoroutine(DoLevelUpText(2.0f));
		}
		else
		{
			//level - idol
			if (idolAniGroup && idolAniTP && idolDetailsLabel)
				currentMap.ShowIdol(idolAniGroup, idolAniTP, idolDetailsLabel);			
			// The continue button appears 1.2s later; AfterIdolContinue hides it again along with
			// the idol and runs the level-up text.
			Invoke("ShowContButton", 1.2f);						
		}
	}
		
	void ShowContButton()
	{
		if (continueButton)
			NGUITools.SetActive(continueButton, true);
	}
	
	void AfterIdolContinue()
	{
		if (continueButton)
			NGUITools.SetActive(continueButton, false);
		if (idolAniGroup)
			NGUITools.SetActive(idolAniGroup, false);		
		StartCoroutine(DoLevelUpText(0.5f));
	}
	
	void DisplayQuit()
	{
	}
	
	IEnumerator DoLevelUpText(float delay)
	{
		NGUITools.SetActive(levelUpText, true);
		yield return new WaitForSeconds(delay);
		NGUITools.SetActive(levelUpText, false);
		NGUITools.SetActive(claimButton, true);
	}
	
	IEnumerator DoExternalFade()
	{
		if (externalMapFade == null)
			yield return 0;
		yield return new WaitForSeconds(0.15f);
		
		externalMapFade = GameObject.FindWithTag("externalMapFade");
		if (externalMapFade != null)
			NGUITools.SetActive(externalMapFade, true);
	}
	
	private void ActivateMap(bool isActive)
	{
		// Opening disables the other cameras; closing starts the external fade, re-enables them
		// and tells MapHandler the map is closed.
		if (isActive)
		{			
			CameraManager.Instance.DisableCamerasExcept(camera, 0.7f, gameObject);
		}
		else
		{
			StartCoroutine(DoExternalFade());			
			
			//Enable all disbaled cameras
			CameraManager.Instance.EnableCamerasExcept(camera, 0.3f, gameObject);
			MapHandler.Instance.OnFinshedCloseMap();
		}
	}
	#region Map Scrolling
	public void PageRight()
	{		
		// Both arrows stay disabled until YieldActivate finishes, blocking any paging during the
		// delay.
		rightButton.enabled = false;
		leftButton.enabled = false;
		levelIndex += nodesPerMap;	
		PageOver(1, true);
	}
	
	public void PageLeft()
	{		
		leftButton.enabled = false;
		rightButton.enabled = false;
		levelIndex -= nodesPerMap;
		PageOver(-1, true);
	}	
	
	public void OpenLevelUp()
	{
		// Ignores the call until DoLevelUpText has shown the claim button, and while the reward
		// window is already open.
		if (!claimButton.activeSelf || levelUpWindow.activeSelf)
			return;
		
		NGUITools.SetActive(claimButton, false);
		NGUITools.SetActive(levelUpWindow, true);		
		
		UIMapReward reward = levelUpWindow.GetComponent<UIMapReward>();
		reward.locationSprite.spriteName = currentMap.locationSprite.spriteName;
		reward.locationSprite.MakePixelPerfect();		
	}
	
	void SetBanner(string mapName)
	{
		bannerLabel.text = mapName;
	}
	
	void ResetPageIndex()
	{
		if (currentMap != null)
			NGUITools.SetActive(currentMap.gameObject, false);
		currentMap = null;
		pageIndex = 0;
		levelIndex = 1;
	}
	
	void GetStartingMap()
	{
		Debug.Log("...getting starting map...");
		// Trace for level 25: page 0 tries 2 to 10, levelIndex becomes 11 and page 1 tries 12 to
		// 20, then at levelIndex 21 page 2 reaches 25, so mapList[2] is shown.
		int tempLevel = levelIndex;//init
		
		//check the start node
		for (int count = 1; count < nodesPerMap; count++)
		{
			tempLevel++;
			if (tempLevel >= playerLevel)
			{
				currentMap = mapList[pageIndex];
				currentMap.startLevel = levelIndex;
				currentMap.playerLevel = playerLevel;
				SetBanner(currentMap.getMapName());
				NGUITools.SetActive(currentMap.gameObject, true);
				currentMap.Refresh(moveChar, idolCollectedGroup);
				currentMap.SetCollectedIdol(idolCollectedSprite, idolCollectedLabel);
				if (idolCollectedEffect)
					idolCollectedEffect.Play();
				PageOver(0, false);
				return;
			}
		}
		
		//check the end node
		levelIndex += nodesPerMap;
		PageOver(1, false);
		GetStartingMap();
	}	
	
	void PageOver(int increment, bool activatePage)
	{
		// Paging left from the first page lands here: levelIndex is put back to 1 and the arrows
		// re-enabled, since no YieldActivate will run.
		if (levelIndex < 1) { levelIndex = 1; leftButton.enabled = true; rightButton.enabled = true; return; }		
		pageIndex += increment;		
		totalPages += increment;
		
		// Wraps around mapList, so with 3 maps paging right from index 2 returns to 0 and the map
		// art repeats.
		if (pageIndex > mapList.Count - 1) { pageIndex = 0; } 
		if (pageIndex < 0) { pageIndex = mapList.Count - 1; }
		
		if (totalPages >= (playerLevel - 1) / nodesPerMap) { characterNode.SetActive(true); }
		else { characterNode.SetActive(false); }	
		
		// When the character is not moving, the right arrow hides from the player's page onward
		// and the left arrow hides on page 0.
		if (leftButtonObject && rightButtonObject && !moveChar)
		{
			//check to see if arrow should be displayed
			if (totalPages >= (playerLevel - 1) / nodesPerMap) { rightButtonObject.SetActive(false); }
			else { rightButtonObject.SetActive(true); }		
			if (totalPages <= 0) { leftButtonObject.SetActive(false); }
			else { leftButtonObject.SetActive(true); }
		}
		
		//activate next map
		if (activatePage)
			StartCoroutine(YieldActivate(mapList[pageIndex], nextPageTime));
	}

    IEnumerator YieldActivate(MapProgress map, float delay)
    {
        // The old map is hidden at once; the new one appears only after delay, with the arrows
        // re-enabled last.
        NGUITools.SetActive(currentMap.gameObject, false);
		yield return new WaitForSeconds(delay);
		currentMap = map;
		currentMap.startLevel = levelIndex;
		currentMap.playerLevel = playerLevel;
        SetBanner(currentMap.getMapName());
		NGUITools.SetActive(map.gameObject, true);
		currentMap.Refresh(moveChar, idolCollectedGroup);
		currentMap.SetCollectedIdol(idolCollectedSprite, idolCollectedLabel);
		if (idolCollectedEffect)
			idolCollectedEffect.Play();		
		rightButton.enabled = true;
		leftButton.enabled = true;		
	}	
	#endregion
}
