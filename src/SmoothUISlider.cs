/*
 * Drives a UISlider on the same object with tweens instead of jumping straight to each new value.
 * Setting sliderValue, directly or via SetSliderValue, does one of two things. It snaps the bar
 * when the object is inactive, or when the value is not higher and no wraps are requested.
 * Otherwise it builds a GoTween chain that fills to full once per requested wrap, emptying between
 * wraps, and then eases to the target. The tweens write sliderTween, and each update copies it
 * into the UISlider. An optional callback object receives OnMaxUpReached after each wrap and
 * OnProgressTweenComplete at the end, through SendMessage.
 */
using System;
using UnityEngine;

/// <summary>
/// Mimics UISlider functionality, but interpolates between values for a smoother look.
/// </summary>
[RequireComponent(typeof(UISlider))]
public class SmoothUISlider : MonoBehaviour
{
    //променлива за контрол на tweenваният слайдер от съобщенията
    private float mSliderValue;
    public float sliderValue
    {
        get
        {
            return mSliderValue;
        }
        set
        {
            mSliderValue = value;
            // Every assignment, even of an unchanged value, runs the snap-or-tween decision again.
            StartSlider();
        }
    }

    // The tweened slider value
    private float mSliderTween;
    /// <summary>
    /// The tween configs animate this property through the name string "sliderTween", so renaming
    /// it would break them.
    /// </summary>
    public float sliderTween
    {
        get
        {
            return mSliderTween;
        }
        set
        {
            mSliderTween = value;
        }
    }

    [SerializeField] private float sliderTime = 2.0f; // Length of the tween
    [SerializeField] private float minimumTime = 1.0f; // Minimum length of the tween

    /// <summary>
    /// Start point of the next tween: SetSlider sets it to the value shown, and OnMaxUpReached
    /// resets it to 0 after a wrap.
    /// </summary>
    [NonSerialized]
    public float previousSliderValue = 0f;
    private UISlider _slider;
    /// <summary>
    /// Fetched with GetComponent on first use and cached; RequireComponent ensures the UISlider is
    /// present.
    /// </summary>
    private UISlider slider
    {
        get
        {
            if (null == this._slider)
            {
                this._slider = GetComponent<UISlider>();
            }
            return this._slider;
        }
    }

    [SerializeField] private GoEaseType easeType;
    [SerializeField] private SliderParticleEffect sliderParticleEffect;

    [SerializeField] private bool test;
    [SerializeField] private bool debug;
    private float testValue = .5f;

    private int maxUpTimes = 0;
    private GameObject sendMaxUpCallBackTo;

    private GoTweenChain chain;

    /// <summary>
    /// maxUpTimes is the number of full fill-and-empty passes before settling at toValue. It is
    /// cleared once a tween chain is built. A null callback object keeps whatever target an earlier
    /// call stored.
    /// </summary>
    public void SetSliderValue(float toValue, int maxUpTimes = 0, GameObject sendMaxUpCallBackTo = null)
    {
        this.maxUpTimes = maxUpTimes;
        if (sendMaxUpCallBackTo != null)
        {
            this.sendMaxUpCallBackTo = sendMaxUpCallBackTo;
        }
        sliderValue = toValue;
    }

    private void StartSlider()
    {
        // When the object is inactive in the hierarchy, the value is applied at once, with no
        // tween and no callbacks.
        if (!this.gameObject.activeInHierarchy)
        {
            this.SetSlider(this.mSliderValue);
            return;
        }

        // The bar tweens only when it rises or must wrap. For example, previous 0.6 and new 0.4
        // with no wraps snaps. New 0.4 with one wrap fills to 1, empties, then tweens to 0.4.
        if (this.mSliderValue > this.previousSliderValue || this.maxUpTimes > 0)
        {
            this.StartTweeningSlider(this.mSliderValue);
            return;
        }

        if (this.mSliderValue <= this.previousSliderValue || this.maxUpTimes == 0)
        {
            this.SetSlider(this.mSliderValue);
            return;
        }
    }

    private void StartTweeningSlider(float toValue)
    {
        if (this.debug)
        {
            Debug.LogError("StartTweeningSlider ---------> slider up (toValue: " + toValue + ", maxUpTimes: " + this.maxUpTimes + ")");
        }

        // The first leg is scaled by the distance left to fill. For example, previous 0.4,
        // sliderTime 2 and minimumTime 1 give max(0.6*2, 1) = 1.2 s.
        float tweenTime = Mathf.Max(Mathf.Abs(1.0f - this.previousSliderValue) * this.sliderTime, this.minimumTime);

        // Destroying the earlier chain means only the latest request animates.
        if (this.chain != null)
        {
            this.chain.destroy();
        }
        this.chain = new GoTweenChain();

        // Every wrap tween shares this config. Its onComplete calls OnMaxUpReached, which empties
        // the bar before the next leg.
        var goConfig1 = new GoTweenConfig();
        goConfig1.floatProp("sliderTween", 1.0f);
        goConfig1.setEaseType(this.easeType);
        goConfig1.onBegin(sliderBegin =>
        {
            this.sliderParticleEffect.StartEffect();
        });
        goConfig1.onUpdate(sliderUpdate =>
        {
            this.UpdateTweeningSlider();
        });
        goConfig1.onComplete(complete =>
        {
            this.OnMaxUpReached();
        });

        // Handle maxUpTimes
        for (int i = 0; i < this.maxUpTimes; i++)
        {
            GoTween chainedTween1 = new GoTween(this, tweenTime, goConfig1);

            // Only the first wrap starts part-way up; later wraps fill from 0 and take the full
            // sliderTime.
            tweenTime = this.sliderTime;

            this.chain.append(chainedTween1);
        }

        // Measured from previousSliderValue, or from 0 after any wrap-around, where OnMaxUpReached
        // will have reset the bar.
        tweenTime = Mathf.Max(Mathf.Abs(toValue - (this.maxUpTimes > 0 ? 0f : this.previousSliderValue)) * this.sliderTime, this.minimumTime);

        var goConfig2 = new GoTweenConfig();
        goConfig2.floatProp("sliderTween", toValue);
        goConfig2.setEaseType(this.easeType);
        goConfig2.onBegin(sliderBegin =>
        {
            this.sliderParticleEffect.StartEffect();
        });
        goConfig2.onUpdate(sliderUpdate =>
        {
            this.UpdateTweeningSlider();
        });
        // Continuing the example, one wrap to 0.3 takes 1.2 s for the wrap and then max(0.3*2, 1)
        // = 1 s from empty.
        var tween = new GoTween(this, tweenTime, goConfig2);
        this.chain.append(tween);

        // Only the whole chain's completion, not each leg, snaps to the final value and sends
        // OnProgressTweenComplete.
        this.chain.setOnCompleteHandler(complete =>
        {
            this.OnTweenComplete();
        });

        // onComplete destroy the object
        this.chain.autoRemoveOnComplete = true;

        this.chain.play();

        // Cleared after the chain is built, so later value changes don't repeat the wraps.
        this.maxUpTimes = 0; // Reset
    }

    private void OnDisable()
    {
        // Stops every tween aimed at this component, so none keep writing the slider while it is
        // disabled.
        Go.killAllTweensWithTarget(this);
        if (null != this.chain)
        {
            this.chain.destroy();
        }
    }

    private void UpdateTweeningSlider()
    {
        // Never writes less than 0.01 to the UISlider, including right after a wrap resets
        // sliderTween to 0.
        this.slider.sliderValue = Mathf.Max(mSliderTween, .01f);
    }

    private void SetSlider(float val)
    {
        // Uses the same 0.01 floor as the tween path, while sliderTween and previousSliderValue
        // keep the unclamped value.
        this.slider.sliderValue = Mathf.Max(val, .01f);

        this.sliderParticleEffect.StopEffect();

        mSliderTween = val;
        this.previousSliderValue = val;
    }

    private void OnTweenComplete()
    {
        // Unity's overloaded comparison treats a destroyed object as null, so a chain that
        // finishes after destruction stops here.
        if (null == this.gameObject)
        {
            Debug.LogError("Avoiding null in SmoothUISlider. :)");
            return;
        }

        if (this.debug)
        {
            Debug.LogError("OnTweenComplete - final tween complete... mSliderValue: " + mSliderTween + " / " + mSliderValue + "\n" + NGUITools.GetHierarchy(this.gameObject));
        }

        // Snaps to the exact target, stops the particles and records the value as the next start
        // point.
        this.SetSlider(mSliderValue);

        // The message goes only to a separate, active object; a target equal to the slider's own
        // GameObject gets nothing.
        if (this.sendMaxUpCallBackTo != null && this.sendMaxUpCallBackTo != this.gameObject && this.sendMaxUpCallBackTo.activeInHierarchy)
        {
            this.sendMaxUpCallBackTo.SendMessage("OnProgressTweenComplete");
        }
    }

    private void OnMaxUpReached()
    {
        if (this.debug)
        {
            Debug.LogError("OnMaxUpReached!");
        }
        if (this.sendMaxUpCallBackTo != null && this.sendMaxUpCallBackTo != this.gameObject && this.sendMaxUpCallBackTo.activeInHierarchy)
        {
            this.sendMaxUpCallBackTo.SendMessage("OnMaxUpReached");
        }

        this.sliderParticleEffect.StopEffect();

        // Both the field and the property are zeroed, so the next leg tweens up from an empty bar.
        this.mSliderTween = 0f;
        this.sliderTween = 0f;
        this.previousSliderValue = 0f;
    }
}
