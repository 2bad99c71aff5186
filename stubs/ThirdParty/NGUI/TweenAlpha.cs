// A working replacement of NGUI's TweenAlpha written for this project.
using System;
using UnityEngine;

/// <summary>
/// Tweens the alpha of the object's UIPanel, or else of its UIWidget (the first one under it when
/// the object has none), from `from` to `to`.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    [NonSerialized] private UIPanel mPanel;
    [NonSerialized] private UIWidget mWidget;

    private float currentAlpha
    {
        get
        {
            Find();
            return mPanel != null ? mPanel.alpha : mWidget != null ? mWidget.alpha : 1f;
        }
        set
        {
            Find();
            if (mPanel != null)
            {
                mPanel.alpha = value;
            }
            else if (mWidget != null)
            {
                mWidget.alpha = value;
            }
        }
    }

    private void Find()
    {
        if (mPanel != null || mWidget != null)
        {
            return;
        }
        mPanel = GetComponent<UIPanel>();
        if (mPanel == null)
        {
            mWidget = GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>();
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        currentAlpha = Mathf.Lerp(from, to, factor);
    }

    /// <summary>Tweens the alpha from what it is now to `alpha` over `duration` seconds.</summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.currentAlpha;
        comp.to = alpha;
        comp.FinishIfInstant();
        return comp;
    }
}
