using UnityEngine;

/// <summary>
/// The widgets of the experience bar, which GameControlUI and PlayerScore fill: level, percent,
/// slider with its effect, experience to the next level, and the level-up popup shown over it.
/// </summary>
public class PlayerExperienceBar : MonoBehaviour
{
	public UILabel levelLabel;
	public UILabel percentLabel;
	public UISlider slider;
	public SliderParticleEffect sliderEffect;
	public UILabel expUntilNextLevelLabel;
	public LevelupPopup levelupFrictionless;
}
