// A working replacement of NGUI's TweenPosition written for this project.
using UnityEngine;

/// <summary>Tweens the object's localPosition from `from` to `to`.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}
