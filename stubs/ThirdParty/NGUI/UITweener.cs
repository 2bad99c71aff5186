// A working replacement of NGUI's UITweener written for this project.
using System;
using UnityEngine;

/// <summary>
/// The base of NGUI's tweens. While enabled it moves a factor from 0 to 1 (or back, when played in
/// reverse) over `duration` seconds after waiting `delay` seconds, and hands the eased factor to the
/// subclass, which sets its value from `from` to `to`. Time is game time (Time.deltaTime), or real
/// time when ignoreTimeScale is set. A Once tween stops at the end, sends callWhenFinished to
/// eventReceiver (the tween goes along as the argument) and disables itself; Loop starts over;
/// PingPong turns round at either end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public GameObject eventReceiver;
    public string callWhenFinished;

    [NonSerialized] private float mFactor = 0f;
    [NonSerialized] private float mDirection = 1f;
    [NonSerialized] private bool mStarted = false;
    [NonSerialized] private float mStartTime = 0f;
    [NonSerialized] private float mLastRealTime = 0f;

    private float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; }
    }

    private void OnEnable()
    {
        mLastRealTime = Time.realtimeSinceStartup;
    }

    private void OnDisable()
    {
        // Enabled again, the tween waits its delay again.
        mStarted = false;
    }

    private void Update()
    {
        float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        float delta = ignoreTimeScale ? Time.realtimeSinceStartup - mLastRealTime : Time.deltaTime;
        mLastRealTime = Time.realtimeSinceStartup;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = now + delay;
        }
        if (now < mStartTime)
        {
            return;
        }

        mFactor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
            else if (mFactor < 0f)
            {
                mFactor += Mathf.Ceil(-mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
            // Stops unless the receiver has just played it the other way.
            if ((mFactor == 1f && mDirection > 0f) || (mFactor == 0f && mDirection < 0f))
            {
                enabled = false;
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Sets the value for a point of the tween (0 = from, 1 = to) after easing it by `method`.</summary>
    private void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
        }
        OnUpdate(val, isFinished);
    }

    /// <summary>Sets the tweened value for the eased factor.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Plays forward.</summary>
    public void Play()
    {
        Play(true);
    }

    /// <summary>Plays forward (towards `to`) or in reverse (towards `from`) from where the tween is now.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Goes back to the start of the current direction, sets that value, and waits the delay again.</summary>
    public void Reset()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>
    /// Gets (or adds) the tween T on the object and sets it to play once, forward, from its start,
    /// over `duration` seconds; the caller sets from and to.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Ends a tween begun with a duration of 0 or less at once, on its end value.</summary>
    protected void FinishIfInstant()
    {
        if (duration <= 0f)
        {
            Sample(1f, true);
            enabled = false;
        }
    }
}
