/*
 * Presents one chest in the daily treasure grid. The window gives it a prize, an open state and a
 * prize-table row through setChest. A click spends a chance through DailyTreasureManager, credits
 * the prize and saves, and startAnimating slides the chest between grid slots during the shuffle.
 * The jackpot flag comes from comparing the prize with the manager's highest prize, and it decides
 * whether an open chest shows its value label or the jackpot UI.
 */
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public class DailyTreasureChest : MonoBehaviour
{
    /// <summary>
    /// Disabled in Awake and enabled again only by startAnimating, so the chest stays in place
    /// until the shuffle moves it.
    /// </summary>
    public TweenPosition tP;
    public bool isOpen;
    public UILabel valueLabel;
    public UISprite treasure;
    public GameObject openEffect;
    public GameObject jackpotUI;
    public ParticleSystem coinsParticles;
    public bool isAnimating = false;

    private int mValue;
    /// <summary>
    /// Row in the manager's prize table, not the chest's slot in the grid; after a shuffle the two
    /// differ, and ConsumeChest must receive this row.
    /// </summary>
    private int chestIndex;
    private DailyTreasureWindow DTW;

    private bool isJackpot = false;

    void Awake()
    {
        NGUITools.SetActive(valueLabel.gameObject, isOpen);
        tP.enabled = false;
    }

    public void setChest(int mVal, bool open, int index, DailyTreasureWindow treasureWindow)
    {
        DTW = treasureWindow;
        mValue = mVal;
        isOpen = open;
        chestIndex = index;

        string[] splitValue = MetricSystem.GetSplitConversion(mValue);
        valueLabel.text = splitValue[0] + splitValue[1];

        // Matched by value, not by row: with the default table a chest holding 10000 is the
        // jackpot and one holding 5000 is not.
        if (DailyTreasureManager.Instance.GetHighestPrize() == mValue)
        {
            isJackpot = true;
        }
        else
        {
            isJackpot = false;
        }

        changeTreasureChest(isOpen);
    }

    public void changeTreasureChest(bool open)
    {
        if (open)
        {
            treasure.spriteName = "treasure_open";
            openEffect.SetActive(true);
            NGUITools.SetActive(jackpotUI, isJackpot);
        }
        else
        {
            treasure.spriteName = "treasure_close";
            openEffect.SetActive(false);
            NGUITools.SetActive(jackpotUI, false);
        }

        // An open jackpot chest shows jackpotUI instead of its value label; a closed chest shows
        // neither.
        NGUITools.SetActive(valueLabel.gameObject, open && !isJackpot);
    }

    void onChestOpen()
    {
        // Ignores clicks on a chest that is already open and clicks made while the window's
        // shuffle is running.
        if (!isOpen && !DTW.IsPlayingAnimation)
        {
            // With no chances left, the click only switches the window to the chance-purchase
            // panel.
            if (DailyTreasureManager.Instance.NumChances > 0)
            {
                // The collider goes off before isOpen is set, because ColliderToggle does nothing
                // once the chest is open.
                ColliderToggle(false);
                DailyTreasureManager.Instance.ConsumeChest(chestIndex);
                isOpen = true;
                changeTreasureChest(isOpen);

                PlayerScore.Instance.AddCredits(mValue);
                NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
                if (!isJackpot)
                {
                    //show particles
                    if (mValue < 1000)
                    {
                        coinsParticles.emissionRate = 50;
                    }
                    else if (mValue < 10000)
                    {
                        coinsParticles.emissionRate = 100;
                    }
                    else
                    {
                        coinsParticles.emissionRate = 200;
                    }
                    coinsParticles.Play();
                }
                SoundManager.PlayCappedSFX(DTW.boxSelectedClip, "UI", float.MaxValue, float.MaxValue, Vector3.zero);

                DailyTreasureManager.Instance.SaveInfoToPlayerData();

                // Reset sets this flag and the line below clears it, so only the first chest
                // opened after a reset sends club points.
                if (DailyTreasureManager.Instance.sendClubPoints)
                {
                    ClubManager.contribute(ClubManager.ClubPointsEarned_CollectBonus, ContributionCondition.BONUS_COLLECT, true);
                    DailyTreasureManager.Instance.sendClubPoints = false;
                }
            }
            else
            {
                DTW.OnGetMoreChancesButton();
            }
        }
    }

    public void startAnimating(Vector3 tweenFrom, Vector3 tweenTo)
    {
        tP.eventReceiver = this.gameObject;
        tP.callWhenFinished = "onAnimationEnd";
        tP.ignoreTimeScale = true;

        isAnimating = true;
        tP.enabled = true;
        tP.Reset();
        tP.from = tweenFrom;
        tP.to = tweenTo;
        tP.Play();
    }

    void onAnimationEnd()
    {
        isAnimating = false;
        tP.enabled = false;
        // Snaps to the tween's end point so the chest rests exactly on its new slot.
        transform.localPosition = tP.to;
    }

    public void ColliderToggle(bool isActive)
    {
        // An opened chest keeps its collider as it is, so enabling all colliders never re-arms a
        // chest that was already opened.
        if (isOpen)
        {
            return;
        }

        collider.enabled = isActive;
    }
}
