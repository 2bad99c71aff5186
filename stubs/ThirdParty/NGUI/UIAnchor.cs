// A working replacement of NGUI's UIAnchor written for this project.
using UnityEngine;

/// <summary>
/// Keeps its object on a point of something else: the given side of widgetContainer's rectangle,
/// or the position of transformObject. It follows every frame while enabled, and InactiveInitialize
/// places it at once, even while it is inactive. With neither set (NGUI would use the screen, and
/// nothing is drawn here) the object stays where it is.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side = Side.Center;
    public UIWidget widgetContainer;
    public Transform transformObject;

    private void Update()
    {
        Apply();
    }

    /// <summary>Places the object now, whether or not it is active.</summary>
    public void InactiveInitialize()
    {
        Apply();
    }

    private void Apply()
    {
        Vector3 target;
        if (widgetContainer != null)
        {
            target = widgetContainer.transform.TransformPoint(widgetContainer.LocalPoint(Horizontal(side), Vertical(side)));
        }
        else if (transformObject != null)
        {
            target = transformObject.position;
        }
        else
        {
            return;
        }
        // The anchored object keeps its own depth.
        transform.position = new Vector3(target.x, target.y, transform.position.z);
    }

    private static float Horizontal(Side s)
    {
        if (s == Side.BottomLeft || s == Side.Left || s == Side.TopLeft)
        {
            return 0f;
        }
        if (s == Side.BottomRight || s == Side.Right || s == Side.TopRight)
        {
            return 1f;
        }
        return 0.5f;
    }

    private static float Vertical(Side s)
    {
        if (s == Side.BottomLeft || s == Side.Bottom || s == Side.BottomRight)
        {
            return 0f;
        }
        if (s == Side.TopLeft || s == Side.Top || s == Side.TopRight)
        {
            return 1f;
        }
        return 0.5f;
    }
}
