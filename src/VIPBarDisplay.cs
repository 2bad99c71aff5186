/*
 * Shows the player's VIP level, spend and progress bar from VipHandler. On re-enable or an
 * UpdatePlayerVIPBar notification, Refresh compares the current level with the last recorded one
 * and asks the slider to wrap once per level gained. The slider's OnMaxUpReached and
 * OnProgressTweenComplete messages then step the level label up and settle it on the real level.
 */
using UnityEngine;

public class VIPBarDisplay : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The level of VIPness")]
    private UILabel vipLevel;

    [SerializeField]
    [Tooltip("Label that displays info about the VIP progress (Example: [ 15 / 30 ] )")]
    private UILabel vipProgressLabel;

    [SerializeField]
    [Tooltip("UI Slider that repsents the VIP progress")]
    private SmoothUISlider progressSlider;

    [SerializeField]
    [Tooltip("?")]
    private UIButton helpButton;

    [SerializeField]
    [Tooltip("Glow effect that activates on a VIP level change")]
    private Transform vipLevelUpGlow;

    private int vipLevelPrevious = 0;
    private int vipLevelValue = 0;

    private bool initialized = false;

    private void Awake()
    {
        // StoreReceiptQueue posts UpdatePlayerVIPBar after its last receipt closes.
        NotificationCenter.DefaultCenter.AddObserver(this, "OnPurchaseCompleted");
        NotificationCenter.DefaultCenter.AddObserver(this, "UpdatePlayerVIPBar");

        if (helpButton != null)
        {
            UIEventListener.Get(helpButton.gameObject).onClick += helpButtonClicked;
        }

        // Awake runs before the first OnEnable, so that OnEnable already finds initialized set and
        // calls Refresh.
        Initialize();
    }

    // Use this for initialization
    void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }
        else
        {
            Refresh();
        }
    }

    private void Initialize()
    {
        if (initialized)
        {
            return;
        }

        vipLevelPrevious = this.GetVIPLevel();
        vipLevelValue = this.GetVIPLevel();

        // Passing this object makes the slider send its wrap and completion messages here. The
        // slider must sit on a different GameObject, or it sends nothing.
        progressSlider.SetSliderValue(this.GetVIPProgress(), 0, this.gameObject);
        vipProgressLabel.text = this.GetVIPProgressInfo();

        initialized = true;
    }

    private void Refresh()
    {
        // Counts levels gained since the last refresh. For example, previous 3 and current 5 give
        // 2 wraps, and the label steps 3, 4, 5. A zero or negative count requests no wraps.
        int maxUpCount = this.GetVIPLevel() - vipLevelPrevious;

        // At max level the real level shows at once and stays while the bar fills.
        if (VipHandler.Instance.IsMaxLevel())
        {
            vipLevelValue = this.GetVIPLevel();
            vipLevel.text = this.GetVIPLevel().ToString();
            progressSlider.SetSliderValue(this.GetVIPProgress(), maxUpCount, this.gameObject);
            vipProgressLabel.text = "MAXIMUM VIP!";
            vipLevelPrevious = this.GetVIPLevel();
        }
        else
        {
            vipLevelValue = vipLevelPrevious;
            vipLevel.text = vipLevelValue.ToString();
            progressSlider.SetSliderValue(this.GetVIPProgress(), maxUpCount, this.gameObject);
            vipProgressLabel.text = this.GetVIPProgressInfo();
            // Recording the level now means the next refresh counts only newer level-ups.
            vipLevelPrevious = this.GetVIPLevel();
        }
    }

    private int GetVIPLevel()
    {
        return VipHandler.Instance.GetVIPLevel();
    }

    private float GetVIPProgress()
    {
        return VipHandler.Instance.GetLevelProgressPercent();
    }

    private string GetVIPProgressInfo()
    {
        // "$0.##" prints a literal dollar sign and up to two decimals, so 15 and 30.5 give "$15 /
        // $30.5".
        return VipHandler.Instance.GetAmountSpentThisLevel().ToString("$0.##") + " / " +
                VipHandler.Instance.GetTotalAmountToSpendThisLevel().ToString("$0.##");
    }

    private void OnPurchaseCompleted()
    {
    }

    // Update the bar
    private void UpdatePlayerVIPBar(Notification notification)
    {
        Refresh();
    }

    // Called from the SmoothSlider only
    private void OnMaxUpReached()
    {
        NGUITools.SetActive(vipLevelUpGlow.gameObject, true);

        // Capped at the real level, so extra wrap messages can't push the label past it.
        vipLevelValue = Mathf.Min(vipLevelValue + 1, GetVIPLevel());
        vipLevel.text = vipLevelValue.ToString();
    }

    // Called from the SmoothSlider only
    private void OnProgressTweenComplete()
    {
        // Settles the label on the real level even if fewer wrap messages arrived.
        vipLevel.text = GetVIPLevel().ToString();
    }

    private void helpButtonClicked(GameObject sender)
    {
        MonoSingleton<StoreViewUI>.Instance.ShowVipWindow();
    }
}
