// A working replacement of NGUI's UIDraggablePanel written for this project.
using System;
using UnityEngine;

/// <summary>
/// A panel whose contents can be dragged. scale says on which axes it may move (0 = locked).
/// Nothing is dragged here (no touches, no content bounds): the drag amount asked for is kept as
/// state, and ResetPosition goes back to the start (0, 0).
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.one;

    [NonSerialized] private Vector2 mDragAmount = Vector2.zero;

    /// <summary>Scrolls to the given place: 0..1 from the top-left to the bottom-right.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        mDragAmount = new Vector2(x, y);
    }

    /// <summary>Scrolls back to the top-left.</summary>
    public void ResetPosition()
    {
        mDragAmount = Vector2.zero;
    }
}
