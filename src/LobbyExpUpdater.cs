/*
 * Shows the player's level and experience progress in the lobby as a label and a bar.
 */
using UnityEngine;

public class LobbyExpUpdater : MonoBehaviour {
    public UILabel PlayerLevel;
    public UILabel PlayerExperience;
    public UISlider ExpBar;

    private decimal displayExp;

    // Use this for initialization
    void Start () {
        PlayerLevel.text = App.Player.level.ToString();
        displayExp = App.Player.experience - (decimal)0.01;
        // The fraction is floored to two decimal places of percent and capped at 100, so 0.12345
        // gives "12.34%".
        PlayerExperience.text = string.Format("{0:F2}%", Mathf.Min(Mathf.Floor(ExperiencePercent()*10000)/100f, 100f));
        // The bar never shows less than 1% filled.
        ExpBar.sliderValue =	Mathf.Max(ExperiencePercent(), 0.01f);
    }

    public float ExperiencePercent() {
        return Mathf.Max((float)(displayExp / Economy.xpNeeded), 0f);
    }
}
