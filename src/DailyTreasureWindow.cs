/*
 * Runs the daily treasure popup. It builds the nine chests once, fills them from
 * DailyTreasureManager, and updates the chance count, pack prices and jackpot label. When more
 * than one chest is closed and the shuffle is allowed, it flashes each chest open and shut, then
 * swaps random pairs. chestIndexPos records which prize row each grid slot holds, and chest
 * colliders stay off until the swaps end. While enabled, the window listens for the manager's
 * reset and chance events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Timers;
using Com.EpixCode.Util.Events;

public class DailyTreasureWindow : MonoBehaviour
{
    private const string details = "WORTH MORE THAN $15";

    private bool isInitialized = false;
    private bool isRegistered = false;
    private DateTime animationStart;
    private bool[] isChestOpen;
    private bool isPlayingAnimation = false;

    public UILabel headerLabel;
    public UILabel chanceLabel;
    public UILabel[] chancePackLabels;
    public UILabel timeLabel;
    public UILabel jackpotLabel;
    public GameObject treasurePanel;
    public GameObject chancePanel;
    public GameObject getMoreChancesButton;
    public GameObject treasureChestPrefab;
    public GameObject treasureChestParent;
    public ParticleSystem heyClouds;
    public DailyTreasureChest[] treasureChests;
    [SerializeField] UILabel titleLabel;

    public AudioClip shuffleClip;
    public AudioClip boxSelectedClip;

    /// <summary>
    /// The manager's own array, so changes made by ConsumeChest show here at once.
    /// </summary>
    private int[][] dailyTreasureOddsPrizes { get { return DailyTreasureManager.Instance.dailyTreasureOddsPrizes; } }
    /// <summary>
    /// Static, so the shuffle plays once across window instances until DailyReset allows it again.
    /// </summary>
    private static bool canPlayAnimation = true;

    private static Vector3[] chestPositions = new Vector3[] {
                                                            new Vector3(-90, 60, 0),
                                                            new Vector3(0, 60, 0),
                                                            new Vector3(90, 60, 0),
                                                            new Vector3(-90, -10, 0),
                                                            new Vector3(0, -10, 0),
                                                            new Vector3(90, -10, 0),
                                                            new Vector3(-90, -80, 0),
                                                            new Vector3(0, -80, 0),
                                                            new Vector3(90, -80, 0)
                                                            };

    /// <summary>
    /// Maps grid slot to prize row; being static, the shuffled order survives closing and reopening
    /// until DailyReset restores 0 to 8.
    /// </summary>
    private static int[] chestIndexPos = new int[9] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
    /// <summary>
    /// Next chest for labelToggle; it wraps around the grid.
    /// </summary>
    private int currCount;
    /// <summary>
    /// Number of swaps made so far by startSwap.
    /// </summary>
    private int count;

    public bool IsPlayingAnimation
    {
        get
        {
            return isPlayingAnimation;
        }
    }

    void OnEnable()
    {
        Register();
		
		titleLabel.text = DailyTreasureManager.GameIsDailyTreasure ? Localization.Localize("daily") : Localization.Localize("BONUS");

        // The chests must exist before the refresh fills them.
        CreateChests();
        RefreshWindow();
    }

    void Update()
    {
        timeLabel.text = DailyTreasureManager.Instance.TimerMessage;
    }

    void OnDisable()
    {
        ClearParticles();
        UnRegister();
    }

    void Register()
    {
        // Prevents adding the listeners twice across repeated enables.
        if (isRegistered)
        {
            return;
        }
        isRegistered = true;

        gameObject.AddEventListener("DailyTreasureTimeReset", DailyTreasureManager.Instance.gameObject, DailyTreasureEventReceived, 1);
        gameObject.AddEventListener("DailyTreasureUpdateChanceUI", DailyTreasureManager.Instance.gameObject, DailyTreasureChanceUpdate, 1);
    }

    void UnRegister()
    {
        isRegistered = false;
        gameObject.RemoveEventListener("DailyTreasureTimeReset", DailyTreasureManager.Instance.gameObject, DailyTreasureEventReceived);
        gameObject.RemoveEventListener("DailyTreasureUpdateChanceUI", DailyTreasureManager.Instance.gameObject, DailyTreasureChanceUpdate);
    }

    void DailyTreasureEventReceived(IEventObject IEObject)
    {
        DailyReset();
        RefreshWindow();
    }

    void DailyTreasureChanceUpdate(IEventObject IEObject)
    {
        UpdateChanceButton();
    }

    void CreateChests()
    {
        if (isInitialized)
        {
            return;
        }

        if (treasureChestPrefab == null)
        {
            D.LogClientError("Missing 'DailyTreasureChest' Prefab in DailyTreasureManager script");
            return;
        }

        treasureChests = new DailyTreasureChest[chestPositions.Length];

        for (int i = 0; i < chestPositions.Length; i++)
        {
            GameObject go = NGUITools.AddChild(treasureChestParent, treasureChestPrefab);
            go.transform.localPosition = chestPositions[i];
            go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            treasureChests[i] = go.GetComponent<DailyTreasureChest>();
            treasureChests[i].ColliderToggle(false);
            go.name = "TreasureChest" + i.ToString("000");
        }

        isInitialized = true;
    }

    void RefreshWindow()
    {
        // A reset that happened while the window was closed is applied before the data reloads.
        if (DailyTreasureManager.Instance.ResetToggle)
        {
            DailyReset();
        }

        if (gameObject.activeInHierarchy)
        {
            // A coroutine cannot start on an inactive object, so no refresh happens in that case.
            StartCoroutine(yieldRefreshWindow());
        }
    }

    IEnumerator yieldRefreshWindow()
    {
        DailyTreasureManager.Instance.LoadData();
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < treasureChests.Length; i++)
        {
            // Example: if the swaps left chestIndexPos[0] = 8, slot 0 shows row 8's prize (10000
            // by default), and opening that chest marks row 8.
            treasureChests[i].setChest(dailyTreasureOddsPrizes[chestIndexPos[i]][0],
                dailyTreasureOddsPrizes[chestIndexPos[i]][1] > 0,
                chestIndexPos[i],
                this);
        }

        string[] chancePackPrices = DailyTreasureManager.Instance.GetChancePacks();

        for (int j = 0; j < chancePackLabels.Length; j++)
        {
            // Labels past the returned prices show sold out.
            if (j < chancePackPrices.Length)
            {
                chancePackLabels[j].text = "$" + chancePackPrices[j];
            }
            else
            {
                chancePackLabels[j].text = Localization.Localize("sold_out_upper");
            }
        }

        UpdateChanceButton();

        // With one or no closed chests the shuffle is skipped and the chests can be clicked at
        // once.
        if (canPlayAnimation &&
            DailyTreasureManager.Instance.NumClosedChests() > 1)
        {
            SetAllChestColliders(false);
            ResetAndPlay();
        }
        else
        {
            SetAllChestColliders(true);
        }

        jackpotLabel.text = DailyTreasureManager.Instance.GetHighestPrize().ToString(Game.numberFormat);
    }

    private void DailyReset()
    {
        // Clears the manager's flag so this reset is handled only once, then allows the shuffle
        // again with slot order 0 to 8.
        DailyTreasureManager.Instance.ResetToggle = false;
        canPlayAnimation = true;
        chestIndexPos = new int[9] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
        UpdateChanceButton();
    }

    public void UpdateChanceButton()
    {
        // With no chances, the count hides and the buy button shows; the panels switch only when
        // that button is pressed.
        if (DailyTreasureManager.Instance.NumChances <= 0)
        {
            NGUITools.SetActive(chanceLabel.gameObject, false);
            NGUITools.SetActive(getMoreChancesButton, true);
        }
        else
        {
            NGUITools.SetActive(chanceLabel.gameObject, true);
            chanceLabel.text = Localization.Localize("chances_colon_lower") + " " + DailyTreasureManager.Instance.NumChances;
            NGUITools.SetActive(getMoreChancesButton, false);
            NGUITools.SetActive(chancePanel, false);
            NGUITools.SetActive(treasurePanel, true);
        }
    }

    public void OnGetMoreChancesButton()
    {
        if (DailyTreasureManager.Instance.NumChances <= 0)
        {
            NGUITools.SetActive(chancePanel, true);
            NGUITools.SetActive(treasurePanel, false);
        }
    }

    //------------------------------------ Animation methods  -------------------------------------------------------------------

    public void ResetAndPlay()
    {
        isPlayingAnimation = false;
        canPlayAnimation = false;
        // Blocks the buy button until startSwap finishes.
        getMoreChancesButton.collider.enabled = false;

        for (int i = 0; i < treasureChests.Length; i++)
        {
            // Puts every chest back on its own slot with a stopped tween before the flashes start.
            treasureChests[i].tP.enabled = false;
            treasureChests[i].tP.from = chestPositions[i];
            treasureChests[i].tP.to = chestPositions[i];
            treasureChests[i].gameObject.transform.localPosition = chestPositions[i];
        }

        isChestOpen = new bool[chestPositions.Length];
        for (int i = 0; i < isChestOpen.Length; i++)
        {
            isChestOpen[i] = false;
        }

        currCount = 0;
        count = 0;
        playAnimation();
    }

    private void playAnimation()
    {
        CancelInvoke();
        isPlayingAnimation = true;

        // Set pattern for revealing of closed chests to open chests
        float tempInvokeTime = 0.1f;
        // Each chest is toggled twice: chest i at i × 0.1 s and again 1.2 s later, so all nine
        // flash open and then shut in turn, and the first swap starts at 0.2 + 2.4 = 2.6 s.
        for (int i = 0; i < treasureChests.Length; i++)
        {
            Invoke("labelToggle", i * tempInvokeTime);
            Invoke("labelToggle", (i * tempInvokeTime) + (tempInvokeTime * 12));
        }

        Invoke("startSwap", 0.2f + (tempInvokeTime * 12 * 2));
        heyClouds.Play();
    }

    private void labelToggle()
    {
        // A closed chest alternates between showing and hiding its prize; an open chest just stays
        // open.
        if (!treasureChests[currCount].isOpen)
        {
            NGUITools.SetActive(treasureChests[currCount].valueLabel.gameObject, !isChestOpen[currCount]);
            treasureChests[currCount].changeTreasureChest(!isChestOpen[currCount]);
            isChestOpen[currCount] = !isChestOpen[currCount];
        }
        else
        {
            treasureChests[currCount].changeTreasureChest(true);
        }

        currCount = (currCount + 1) % treasureChests.Length;
    }

    // Picks random chests and swaps them for a preset number of times
    public void startSwap()
    {
        // Swaps while count is at most 18, so 19 in all, each one scheduled after a tween's
        // duration and delay plus 0.05 s; the next call ends the shuffle.
        if (count <= treasureChests.Length * 2)
        {
            if (count % 2 == 0)
            {
                // The shuffle sound plays on every other swap.
                SoundManager.PlaySFX(shuffleClip);
            }

            List<int> chestIndexes = grabIndex();

            treasureChests[chestIndexes[0]].startAnimating(chestPositions[chestIndexes[0]], chestPositions[chestIndexes[1]]);
            treasureChests[chestIndexes[1]].startAnimating(chestPositions[chestIndexes[1]], chestPositions[chestIndexes[0]]);

            // The chest references and the slot-to-row map swap together, so slot i still points
            // to the chest now sitting there and to that chest's prize row.
            DailyTreasureChest tempTreasure = treasureChests[chestIndexes[0]];
            treasureChests[chestIndexes[0]] = treasureChests[chestIndexes[1]];
            treasureChests[chestIndexes[1]] = tempTreasure;

            int tempVal = chestIndexPos[chestIndexes[0]];
            chestIndexPos[chestIndexes[0]] = chestIndexPos[chestIndexes[1]];
            chestIndexPos[chestIndexes[1]] = tempVal;

            Invoke("startSwap", treasureChests[0].tP.duration + treasureChests[0].tP.delay + 0.05f);
        }
        else
        {
            isPlayingAnimation = false;
            getMoreChancesButton.collider.enabled = true;
            // Cancels any pending invokes before the chests become clickable.
            ClearTimedMethods();
            SetAllChestColliders(true);
        }

        count++;
    }

    private void ClearTimedMethods()
    {
        StopAllCoroutines();
        CancelInvoke();
    }

    // Allows us to open the chests when the animation isn't playing
    void SetAllChestColliders(bool isActive)
    {
        for (int i = 0; i < treasureChests.Length; i++)
        {
            treasureChests[i].ColliderToggle(isActive);
        }
    }

    // Picks two different random chests that are not animating
    List<int> grabIndex()
    {
        List<int> chestIndexes = new List<int>();
        // Draws are retried at random, so the loops end only when at least two chests are idle.
        int index = UnityEngine.Random.Range(0, treasureChests.Length);

        while (treasureChests[index].isAnimating)
        {
            index = UnityEngine.Random.Range(0, treasureChests.Length);
        }

        chestIndexes.Add(index);

        while (chestIndexes.Contains(index) || treasureChests[index].isAnimating)
        {
            index = UnityEngine.Random.Range(0, treasureChests.Length);
        }
        chestIndexes.Add(index);

        return chestIndexes;
    }

    // Stops all coin emmiters
    void ClearParticles()
    {
        if (treasureChests.Length > 0)
        {
            for (int i = 0; i < treasureChests.Length; i++)
            {
                treasureChests[i].coinsParticles.Stop();
                treasureChests[i].coinsParticles.Clear();
            }
        }
    }

    /// <summary>
    /// The three pack buttons forward to the manager's purchase of the matching pack.
    /// </summary>
    void buyItemOne()
    {
        DailyTreasureManager.Instance.BuyItemOne();
    }

    void buyItemTwo()
    {
        DailyTreasureManager.Instance.BuyItemTwo();
    }

    void buyItemThree()
    {
        DailyTreasureManager.Instance.BuyItemThree();
    }

    void onCloseButton()
    {
        // Closing is refused while the shuffle runs.
        if (!isPlayingAnimation)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
