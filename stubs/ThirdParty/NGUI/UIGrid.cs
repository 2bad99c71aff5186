// A working replacement of NGUI's UIGrid written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays out its children in equal cells: along a line (a row for Horizontal, a column for
/// Vertical) of up to maxPerLine cells (0 = no limit), lines going down and to the right from the
/// grid's origin. Children keep their z. sorted orders them by name; center Horizontal centres
/// the laid-out block on the grid's origin from left to right. It lays out on Start, on
/// Reposition, and on the Update after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Center
    {
        None,
        Horizontal,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public Center center = Center.None;
    public bool sorted = false;
    public bool repositionNow = false;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Lays out the active children.</summary>
    public void Reposition()
    {
        Reposition(false);
    }

    /// <summary>Lays out the children: the active ones, or all of them when includeInactive is true.</summary>
    public void Reposition(bool includeInactive)
    {
        IEnumerable<Transform> children = transform.Cast<Transform>().Where(t => includeInactive || t.gameObject.activeSelf);
        if (sorted)
        {
            children = children.OrderBy(t => t.name, StringComparer.Ordinal);
        }
        List<Transform> list = children.ToList();

        int x = 0;
        int y = 0;
        float widest = 0f;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            widest = Mathf.Max(widest, t.localPosition.x);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        if (center == Center.Horizontal)
        {
            float shift = -widest * 0.5f;
            foreach (Transform t in list)
            {
                t.localPosition = new Vector3(t.localPosition.x + shift, t.localPosition.y, t.localPosition.z);
            }
        }
    }
}
