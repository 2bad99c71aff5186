/*
 * Flashes a set of textures between black and a random colour, with separate countdowns for the
 * on/off strobe and for picking a new colour.
 */
using UnityEngine;

public class ColorStrobeAdditive : MonoBehaviour 
{
	public UITexture[] additiveLight;
	Color blackOut 	= Color.black;
	Color lightColor = Color.white;
	Color GetRandomColor
	{
		get
		{
			Color color  = new Color(Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),1.0f);
            return color;
		}
	}
	
	public float   colorChangeRate = 0.5f;
	public float   strobeRate = 0.1f;
	public float delay;
			
	bool toggleLight;
	float strobeTime;
	float colorTime;
	
	void Update()
	{
		strobeTime -= Time.deltaTime;
		colorTime -= Time.deltaTime;
		
		// Both timers start at zero, so the first Update strobes and picks a colour; each timer
		// then resets to its full rate without carrying over the overshoot.
		if(strobeTime <= 0)
		{
			Strobe();
			strobeTime = strobeRate;
		}
		
		if(colorTime <= 0)
		{
			ColorChange();
			colorTime = colorChangeRate;
		}
	}
	
	void ColorChange()
	{
		lightColor = GetRandomColor;
		for(int i=0; i<additiveLight.Length; ++i)
		{
			additiveLight[i].color = lightColor;
		}
	}
	
	void Strobe()
	{
		toggleLight = !toggleLight;
		for(int i=0; i<additiveLight.Length; ++i)
		{
			additiveLight[i].color = !toggleLight ? blackOut : lightColor;
		}
	}
}
