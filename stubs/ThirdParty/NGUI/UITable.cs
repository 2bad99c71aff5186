// A working replacement of NGUI's UITable written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays out its active children in a table whose cells fit the children: each child's size is the
/// rectangle its widgets cover. Children fill rows of `columns` cells (0 = one row) from the top-left
/// of the table downwards, each cell padded by `padding` on every side; every column is as wide as
/// its widest child and every row as tall as its tallest. sorted orders them by name. It lays out
/// on Start and on Reposition.
/// </summary>
public class UITable : MonoBehaviour
{
    public int columns = 0;
    public Vector2 padding = Vector2.zero;
    public bool sorted = false;

    private void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        IEnumerable<Transform> children = transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
        if (sorted)
        {
            children = children.OrderBy(t => t.name, StringComparer.Ordinal);
        }
        List<Transform> list = children.ToList();
        if (list.Count == 0)
        {
            return;
        }

        int perRow = columns > 0 ? columns : list.Count;
        int rows = (list.Count + perRow - 1) / perRow;
        Vector3[] mins = new Vector3[list.Count];
        Vector3[] maxs = new Vector3[list.Count];
        float[] widths = new float[perRow];
        float[] heights = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            NGUITools.CalculateRelativeBounds(transform, list[i], out mins[i], out maxs[i]);
            widths[i % perRow] = Mathf.Max(widths[i % perRow], maxs[i].x - mins[i].x);
            heights[i / perRow] = Mathf.Max(heights[i / perRow], maxs[i].y - mins[i].y);
        }

        float top = 0f;
        for (int row = 0; row < rows; row++)
        {
            float left = 0f;
            for (int column = 0; column < perRow; column++)
            {
                int i = row * perRow + column;
                if (i >= list.Count)
                {
                    break;
                }
                // The child's top-left corner goes to the top-left of its padded cell.
                Transform t = list[i];
                t.localPosition = new Vector3(left + padding.x - mins[i].x, -(top + padding.y) - maxs[i].y, t.localPosition.z);
                left += widths[column] + padding.x * 2f;
            }
            top += heights[row] + padding.y * 2f;
        }
    }
}
