using UnityEngine;

/// <summary>
/// UI - manages the meter
/// </summary>
public class ChestMilestone : MonoBehaviour
{
    public UILabel rewardLabel;			// show the value of the reward
    public UISprite chestIcon;			// our sprite
    public UIAtlas atlas;				// ourAtlas
    public GameObject coinEffect;		// placeholder for particle effect
    public GameObject present;			// handle for our gift asset
    public GameObject coin;				// hanlde for the coin asset
    private decimal rewardAmount;
    public string closedSpriteName = "gift2";

    /// <summary>
    /// Init ChestMilestone
    /// </summary>
    /// <param name="reward">Amount to increment the player score by</param>
    public void SetUp(decimal reward)
    {
        NGUITools.SetActive(present, true);
        NGUITools.SetActive(coin, false);

        rewardAmount = reward;

        // The reward is stored before it is shown, so the amount shown is the amount credited
        // later.
        rewardLabel.text = "+" + reward.ToString(Game.numberFormat);

        chestIcon.atlas = atlas;
        chestIcon.spriteName = closedSpriteName;
        chestIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Grants the reward and then removes the popup. Each call adds the credits again.
    /// </summary>
    public void DestroyPopUp()
    {
        PlayerScore.Instance.AddCredits(rewardAmount, 0.1f, false, true);

        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");

        // Deactivates before destroying, so the popup disappears this frame even though
        // destruction is deferred.
        NGUITools.SetActive(gameObject, false);
        NGUITools.Destroy(gameObject);
    }

    /// <summary>
    /// Switch out the closed gift for the chest + coin proper
    /// </summary>
    public void ShowOpen()
    {
        NGUITools.SetActive(present, false);

        NGUITools.SetActive(coinEffect, true);

        NGUITools.SetActive(coin, true);
    }
}
