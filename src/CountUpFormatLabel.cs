/*
 * Animates a UILabel counting toward a target with a Go tween on mStartValue, rebuilding the text
 * as prefix, formatted number and suffix on each tween update. SetText waits startDelay before
 * tweening. The two-argument form first cancels pending delays and running tweens, then shows the
 * new start value at once.
 */
using UnityEngine;
using System.Collections;

public class CountUpFormatLabel : MonoBehaviour 
{
	[SerializeField]
	private UILabel uiLabel = null;

	public float startDelay = 0.0f;
	public decimal startValue = 0.0m;
	public decimal targetValue = 0.0m;
	[SerializeField]
	private bool countUpOnEnable = true;
	public float countDuration = 2.0f;
	public bool disableAfterFinished = false;
	
	public string prefixString = string.Empty;
	public string formatString = string.Empty;
	public string suffixString = string.Empty;
	/// <summary>
	/// Go writes this property by name through floatProp, so renaming it breaks the animation.
	/// </summary>
	public float mStartValue { get; set; }
	
	public GoEaseType easeType = GoEaseType.BackOut;
	
	public UILabel UiLabel 
	{
		get 
		{
			
			// The label is found lazily, and one is added when the object has none.
			if(null == uiLabel)
			{
				uiLabel = this.gameObject.GetComponent<UILabel>();
				if(uiLabel == null)
				{
					uiLabel = this.gameObject.AddComponent<UILabel>();
				}
			}
			return uiLabel;
		}
	}

	void Update()
	{

	}

	
	System.Collections.IEnumerator waitSetText(decimal val)
	{

		yield return new WaitForSeconds(startDelay);
		LabelScoreCounter(val);
	}
	
	public void SetText(decimal val)
	{
		StartCoroutine(waitSetText(val));
	}
	
	public void SetText(decimal target, decimal newStartValue)
	{
		StopAllCoroutines();
		// Killing running tweens keeps an older count from overwriting the jump to the new start
		// below.
		Go.killAllTweensWithTarget(this);
		UpdateCoinLabel((double)newStartValue);
		this.startValue = newStartValue;
		mStartValue = (float)newStartValue;
		StartCoroutine(waitSetText(target));
	}
	
	void UpdateCoinLabel(double startValue)
	{
		// For example, prefix "x", formatString "F0" and value 3 give "x3".
		UiLabel.text = this.prefixString + startValue.ToString(formatString) + this.suffixString;
	}
	
	void LabelScoreCounter(decimal targetValue)
	{		
		GoTweenConfig go = new GoTweenConfig()
			.floatProp("mStartValue", (float)targetValue, false)
			.setEaseType(easeType)
			.onUpdate((animUpdate) => 
			{
				UpdateCoinLabel(mStartValue);
			});
		
		Go.to(this, countDuration, go);
		
		return;
	}
	
	public void OnEnable()
	{
		// Otherwise the target shows at once, with no delay or animation.
		if(countUpOnEnable == true)
		{
			SetText(targetValue);
		}
		else
		{
			UiLabel.text = this.prefixString + targetValue.ToString(formatString) + this.suffixString;
		}

	}
}
