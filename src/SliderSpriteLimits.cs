/*
 * Scales a sprite along the slider's axis so that slider values 0 to 1 map linearly onto a
 * min-to-max range instead of 0 to 1. Awake subscribes to the slider's value change. When
 * applyOnlyOnSpecificGames is set, Awake also picks the settings entry that lists the current
 * game; if none matches, the default limits apply.
 */
using UnityEngine;
using System;

/**
 * Limits the sprite length of the inner sprite of a slider
 */
[RequireComponent(typeof(UISlider))]
public class SliderSpriteLimits : MonoBehaviour {

    [Serializable]
    public class SpecificGameSettings
    {
        public Vector2 limits = new Vector2(0f, 1f);
        public SlotsApp.GameNames[] gameNames = new SlotsApp.GameNames[0];
    }

	public UISprite sprite;
	private UISlider slider;

    public bool applyOnlyOnSpecificGames = false;

    public SpecificGameSettings[] specificSettings;

	[Header("Note: X/Y = Min/Max")]
	public Vector2 limits = new Vector2 (0f, 1f);
    /// <summary>
    /// -1 means no entry matched; if several entries match, the last one found wins.
    /// </summary>
    private int gameSpecific= -1;

	//Init & Events
	void Awake () {
		slider = GetComponent<UISlider>();
		slider.onValueChange += OnSliderValueChange;

        if (applyOnlyOnSpecificGames && specificSettings != null)
        {
            for (int i = 0; i < specificSettings.Length; i++)
            {
                for (int j = 0; j < specificSettings[i].gameNames.Length; j++)
                {
                    if (specificSettings[i].gameNames[j] == SlotsApp.getGame())
                        gameSpecific = i;
                }
            }
        }
	}

	//Calculation of new scale, given a percentage 0-1
	float SpriteLengthFromPercent( float p ){
        // Maps p linearly between the limits. For example, with limits (0.2, 0.8), p = 0.5 gives
        // 0.5 * 0.6 + 0.2 = 0.5, and p = 0 gives 0.2.
        if (applyOnlyOnSpecificGames && gameSpecific > -1)
            return p * (specificSettings[gameSpecific].limits.y - specificSettings[gameSpecific].limits.x) + specificSettings[gameSpecific].limits.x;
        else
		    return p * (limits.y - limits.x) + limits.x;
	}

	//Calculation of percentage given the slider value
	float SpriteLenghtFromValue( float s ){
        // Inverse of SpriteLengthFromPercent; equal min and max make the float division give an
        // infinite or NaN result.
        if (applyOnlyOnSpecificGames && gameSpecific > -1)
            return (s - specificSettings[gameSpecific].limits.x) / (specificSettings[gameSpecific].limits.y - specificSettings[gameSpecific].limits.x);
        else
		    return (s - limits.x) / (limits.y - limits.x);
	}

	//Update after value changed
	void OnSliderValueChange(float p){
		Vector3 newSize = sprite.transform.localScale;
		// Horizontal sliders scale x and every other direction scales y; the other axis keeps its
		// current scale.
		newSize.x = slider.direction == UISlider.Direction.Horizontal? SpriteLengthFromPercent(p) : newSize.x;
		newSize.y = slider.direction == UISlider.Direction.Horizontal? newSize.y : SpriteLengthFromPercent(p);
		sprite.transform.localScale = newSize; 
	}
	
	void OnDestroy() {
		// Unsubscribing stops the slider from calling back into this destroyed component.
		slider.onValueChange -= OnSliderValueChange;
	}
}
