// A working replacement of NGUI's TweenRotation written for this project.
using UnityEngine;

/// <summary>Tweens the object's localRotation between the Euler angles `from` and `to`.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }
}
