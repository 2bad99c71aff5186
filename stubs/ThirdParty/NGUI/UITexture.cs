// A working replacement of NGUI's UITexture written for this project.
using UnityEngine;

/// <summary>A widget that shows a whole texture (its material and mainTexture are kept by UIWidget).</summary>
public class UITexture : UIWidget
{
    [SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);

    /// <summary>The part of the texture shown, in 0..1 texture coordinates.</summary>
    public Rect uvRect
    {
        get { return mRect; }
        set { mRect = value; }
    }
}
