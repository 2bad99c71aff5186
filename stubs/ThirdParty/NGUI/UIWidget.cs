// A working replacement of NGUI's UIWidget written for this project.
using System;
using UnityEngine;

/// <summary>
/// The base of every NGUI widget: it keeps the colour (and so the alpha), depth, pivot, material and
/// main texture. As in NGUI 2 the widget's size is its transform's localScale; relativeSize is the
/// size in those units and pivotOffset the top-left corner relative to the pivot. Nothing is drawn.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] private Color mColor = Color.white;
    [SerializeField] private Pivot mPivot = Pivot.Center;
    [SerializeField] private int mDepth;
    [SerializeField] private Material mMaterial;
    [SerializeField] private Texture mTexture;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    /// <summary>The alpha of the colour.</summary>
    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public Material material
    {
        get { return mMaterial; }
        set { mMaterial = value; }
    }

    /// <summary>The texture drawn: kept by the widget and handed to its material, if it has one.</summary>
    public Texture mainTexture
    {
        get { return mMaterial != null ? mMaterial.mainTexture : mTexture; }
        set
        {
            mTexture = value;
            if (mMaterial != null)
            {
                mMaterial.mainTexture = value;
            }
        }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>The widget's size in units of its localScale.</summary>
    public virtual Vector2 relativeSize
    {
        get { return Vector2.one; }
    }

    /// <summary>Where the widget's top-left corner lies from its pivot, in units of its localScale.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 size = relativeSize;
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom)
            {
                v.x = -0.5f * size.x;
            }
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight)
            {
                v.x = -size.x;
            }
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right)
            {
                v.y = 0.5f * size.y;
            }
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight)
            {
                v.y = size.y;
            }
            return v;
        }
    }

    /// <summary>
    /// A point of the widget's rectangle in its own space: u runs from the left edge (0) to the
    /// right (1), v from the bottom edge (0) to the top (1).
    /// </summary>
    internal Vector3 LocalPoint(float u, float v)
    {
        Vector2 size = relativeSize;
        Vector2 offset = pivotOffset;
        return new Vector3(offset.x + u * size.x, offset.y - size.y + v * size.y, 0f);
    }

    /// <summary>NGUI snaps the widget to whole screen pixels; nothing is drawn here, so there is nothing to snap.</summary>
    public void MakePixelPerfect()
    {
    }

    /// <summary>NGUI asks its panel to rebuild the geometry; nothing is drawn here.</summary>
    public void MarkAsChanged()
    {
    }

    /// <summary>NGUI looks for the panel that draws the widget again; nothing is drawn here.</summary>
    public void ParentHasChanged()
    {
    }
}
