using UnityEngine;

/**
 * count up the number in the UILabel that is attached to this gameobject
 * You can customize format by setting the 'prefixString' and 'suffixString'
 */

public class CountUpLabel : MonoBehaviour
{
  [SerializeField]
  UILabel uiLabel;

	public float startDelay;
	public decimal startValue;
	public decimal targetValue;

	public bool        disableAfterFinished;
	[SerializeField]
	private bool       countUpOnEnable = true;

	/// <summary>
	/// How long (in seconds) does it take to increase the value to the target value
	/// </summary>
	public float       countDuration = 2.0f;

  public string      prefixString = string.Empty;
  public string      suffixString = string.Empty;

  public GoEaseType  easeType = GoEaseType.ExpoInOut;
	/*========================
	* PROPERTIES
	*========================*/

  public UILabel UiLabel 
  {
    get 
    {
      // Falls back to a label on this object, adding one if none exists.
      if (null == uiLabel) 
      {
        uiLabel = gameObject.GetComponent<UILabel>();

        if (uiLabel == null) 
        {
          uiLabel = gameObject.AddComponent<UILabel>();
        }
      }

      return uiLabel;
    }
  }

  public decimal mStartValue
  {
    get
    {
      return startValue;
    }
    set
    {
			startValue = value;
    }
  }
  public void OnEnable()
	{
    // When counting is off the target is shown at once without delay.
    if (countUpOnEnable) 
    {
      SetText(targetValue);
    }
    else 
    {
      UiLabel.text = prefixString + targetValue.ToString(Game.numberFormat) + suffixString;
    }
	}

	/// <summary>
	/// Sets the text.
	/// Starts the countup
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetText(decimal val) 
	{
		// Coroutines cannot start on an inactive object, so the final value is written at once
		// instead.
		if (!gameObject.activeInHierarchy)
		{
			UpdateCoinLabel(val);
			Debug.LogWarning("Coroutine couldn't start because the gameObject '" + gameObject.name + "' is inactive.");
			return;
		}
		
		StopAllCoroutines();
		StartCoroutine(WaitThenCountUp(val));
	}

  /// <summary>
  /// Sets the text.
  /// Starts the countup to the new value from the countdown value
  /// </summary>
  /// <param name="target">Value.</param>
  /// <param name="countFromValue">How many coins we want to count up from.</param>
  public void SetText(decimal target, decimal countFromValue)
  {
    if (!gameObject.activeInHierarchy)
    {
      UpdateCoinLabel(target);
      Debug.LogWarning("Coroutine couldn't start because the gameObject '" + gameObject.name + "' is inactive.");
      return;
    }

    // Stopping first keeps two count-ups from writing the same label; the start value is reset so
    // the count begins at countFromValue.
    StopAllCoroutines();
    UpdateCoinLabel(countFromValue);
    startValue = countFromValue;
    StartCoroutine(WaitThenCountUp(target));
  }

  
  /// <summary>
  /// Waits for given time, then starts the countup
  /// </summary>
  /// <param name="val">The wanted value to count up to.</param>
  private System.Collections.IEnumerator WaitThenCountUp(decimal val)
  {
    yield return new WaitForSeconds(startDelay);
    StartActualCountUp(val);
  }
  /*========================
  * PRIVATE functions
  *========================*/

  /// <summary>
  /// Starts the coroutine
  /// </summary>
  /// <param name="targetValue"></param>
  void StartActualCountUp(decimal targetValue)
  {
    if (gameObject.activeInHierarchy)
    {
      StartCoroutine(CountUp(targetValue));
    }
    else
    {
      Debug.LogError("Count up label '" + gameObject.name + "' is not active, but was told to start a coroutine");
    }

    // The event is dispatched even when the count-up could not start.
    gameObject.DispatchEvent("OnCountUp");
  }

  /// <summary>
  /// The coroutine for the countup
  /// </summary>
  /// <param name="targetValue"></param>
  /// <returns></returns>
  System.Collections.IEnumerator CountUp(decimal targetValue)
  {
    // The rate is per second, not per frame: multiplied by deltaTime below, the count takes about
    // countDuration seconds, e.g. 0 to 1000 over 2s is 500 per second. Easing is not applied here.
    decimal incrementPerFrame = (targetValue - mStartValue) / (decimal)countDuration;

    // If target is not above the start value the loop never runs and the label jumps straight to
    // the target.
    while (mStartValue < targetValue)
    {
      mStartValue += incrementPerFrame*(decimal)Time.deltaTime;

      UpdateCoinLabel(mStartValue);
      yield return null;
    }

    // The last step usually overshoots, so the value is clamped to the exact target.
    mStartValue = targetValue;
    UpdateCoinLabel(targetValue);
  }

  /// <summary>
  /// Updates the coin label with the new value + formatting is considered
  /// </summary>
  /// <param name="startValue"></param>
  private void UpdateCoinLabel(decimal startValue)
  {
    UiLabel.text = prefixString + startValue.ToString(Game.numberFormat) + suffixString;
  }

  /// <summary>
  /// Coroutines do not resume after re-enable; OnEnable starts a new count instead.
  /// </summary>
  void OnDisable()
  {
    StopAllCoroutines();
  }
}
