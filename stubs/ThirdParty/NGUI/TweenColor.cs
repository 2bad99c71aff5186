// A working replacement of NGUI's TweenColor written for this project.
using System;
using UnityEngine;

/// <summary>Tweens the colour of the object's UIWidget (the first one under it when the object has none) from `from` to `to`.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    [NonSerialized] private UIWidget mWidget;

    private UIWidget widget
    {
        get
        {
            if (mWidget == null)
            {
                mWidget = GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>();
            }
            return mWidget;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (widget != null)
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }

    /// <summary>Tweens the colour from what it is now to `color` over `duration` seconds.</summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.widget != null ? comp.widget.color : Color.white;
        comp.to = color;
        comp.FinishIfInstant();
        return comp;
    }
}
