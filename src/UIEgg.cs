/*
 * Drives one egg slot in the egg list. UIEggTable calls Setup with the egg's id and hatch time.
 * Until the egg cracks, Update then rechecks every 30 frames whether that time has passed, swaps
 * the full egg for the cracked one and refreshes the countdown. CrackOpen removes the egg from the
 * player's data, grants a random credit reward and saves. It then plays the break effect, which
 * ends by asking the table to recount its label.
 */
using System;
using System.Collections;
using System.Timers;
using UnityEngine;

public class UIEgg : MonoBehaviour
{
    public GameObject fullEgg;
    public GameObject crackEgg;
    public GameObject emptyNest;
    public GameObject creditIcon;
    public UILabel creditLabel;
    public ParticleSystem eggShells;
    public UILabel eggTimer;

    /// <summary>
    /// isReady is set only by Setup and gates the Update polling; isEmpty marks an egg whose reward
    /// has been taken.
    /// </summary>
    private bool isCracked = false;
    private bool isOpen = false;
    private bool isReady = false;
    private bool isEmpty = false;
    private int id;
    private DateTime hatchDate;

    private UIEggTable mEggTable;
    private GameObject mEggTableObject;

    private int currentFrame = 1;			// Use this for Egg timer
    private int frameSkipper = 30;

    public bool getIsCracked { get { return isCracked; } }

    // Use this for initialization
    void Start()
    {
        Reset();
        CheckExpiration();
    }

    // Update is called once per frame
    void Update()
    {
        if (isReady && !isCracked)
        {
            // currentFrame starts at 1, so the first check comes 29 frames after Setup; it then
            // resets to 0 and repeats every 30 frames.
            currentFrame++;

            // check egg status
            if (currentFrame % frameSkipper == 0)
            {
                CheckExpiration();

                updateTimerLabel();

                currentFrame = 0;
            }
        }
    }

    private void updateTimerLabel()
    {
        double timeDiff = (DateTime.UtcNow - hatchDate).TotalSeconds;

        if (timeDiff < 0.0)
        {
            TimeSpan timeLeft = hatchDate - DateTime.UtcNow;

            // Two days or more shows whole days, exactly one day shows the singular, and under a
            // day shows unpadded hours, minutes and seconds, e.g. "3: 7: 9".
            if (timeLeft.Days > 1)
            {
                eggTimer.text = timeLeft.Days.ToString() + " " + Localization.Localize("days");
            }
            else if (timeLeft.Days == 1)
            {
                eggTimer.text = timeLeft.Days.ToString() + " " + Localization.Localize("day");
            }
            else
            {
                eggTimer.text = timeLeft.Hours.ToString() + ": " + timeLeft.Minutes.ToString() + ": " + timeLeft.Seconds.ToString();
            }
        }
        else
        {
            eggTimer.text = Localization.Localize("egg_ready_to_hatch", "Ready to\nHatch!");
        }
    }
    private void ProcessClick()
    {
        if (isCracked && !isEmpty)
        {
            CrackOpen();
        }
        else
        {
            return;
        }
    }

    public void Setup(UIEggTable eggTable, int Id, DateTime expDate)
    {
        mEggTable = eggTable;
        mEggTableObject = eggTable.gameObject;
        id = Id;
        hatchDate = expDate;
        isReady = true;

        CheckExpiration();
    }

    /// <summary>
    /// A Random.value of 0.2 or less, about one time in five, pays 6000; otherwise the reward is
    /// 1200.
    /// </summary>
    public int getRewardAmount()
    {
        float randomReward = UnityEngine.Random.value;

        if (randomReward <= 0.2f)
        {
            return 1200 * 5;
        }

        return 1200;
    }

    public void CrackOpen()
    {
        // Marked empty first so that ProcessClick cannot grant the reward twice.
        isEmpty = true;

        mEggTable.Player.Properties.RemoveEgg(id);

        int amount = getRewardAmount();

        // add credits
        mEggTable.Player.AddCredits(amount);

        mEggTable.Player.SaveState();

        creditLabel.text = "+" + amount.ToString();

        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");

        if (crackEgg.activeSelf)
        {
            StartCoroutine(EggBreakEffect(5f));
        }

        eggTimer.text = string.Empty;
    }

    public void CheckExpiration()
    {
        // Only a time strictly after hatchDate counts as hatched; isCracked then mirrors the
        // cracked egg's visibility.
        fullEgg.SetActive(DateTime.Compare(DateTime.UtcNow, hatchDate) > 0 ? false : true);
        crackEgg.SetActive(DateTime.Compare(DateTime.UtcNow, hatchDate) > 0 ? true : false);

        isCracked = crackEgg.activeSelf;
    }

    /// <summary>
    /// Hides all visuals and clears the flags but keeps isReady, id and hatchDate, so the next
    /// CheckExpiration restores the right egg.
    /// </summary>
    public void Reset()
    {
        creditLabel.gameObject.SetActive(false);
        fullEgg.SetActive(false);
        crackEgg.SetActive(false);
        emptyNest.SetActive(false);
        creditIcon.SetActive(false);

        isCracked = false;
        isEmpty = false;

        updateTimerLabel();
    }

    private IEnumerator EggBreakEffect(float destroyDelay)
    {
        eggShells.Play();

        yield return new WaitForSeconds(0.1f);

        crackEgg.SetActive(false);
        emptyNest.SetActive(true);
        creditIcon.SetActive(true);

        creditLabel.gameObject.SetActive(true);

        mEggTable.RenderEggAmountLabel();
    }
}
