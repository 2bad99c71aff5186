// A working replacement of NGUI's UIPanel written for this project.
using UnityEngine;

/// <summary>
/// The container that would draw the widgets under it. It keeps its alpha (0..1) and its clipping
/// rectangle: x, y the centre and z, w the size, in the panel's own space.
/// </summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private Vector4 mClipRange = Vector4.zero;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }
}
