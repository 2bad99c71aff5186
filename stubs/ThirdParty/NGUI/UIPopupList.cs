// A working replacement of NGUI's UIPopupList written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down list of strings. A click opens it: a child object "Drop-down List" with one child per
/// item, named and labelled by the item; a click on an item selects it, calls onItemPressed with it
/// and closes the list; a click on the popup while open closes it. Setting selection to a different
/// item also shows it on textLabel and calls onItemPressed; SelectWithoutNotifying only changes the
/// selection; SetLabelText only changes textLabel. backgroundColor and highlightColor are kept for
/// the list's look (nothing is drawn).
/// </summary>
public class UIPopupList : MonoBehaviour
{
    private const string ListName = "Drop-down List";

    public List<string> items = new List<string>();
    public UILabel textLabel;
    public Color backgroundColor = Color.white;
    public Color highlightColor = new Color(0.6f, 0.6f, 0.6f, 1f);

    [SerializeField] private string mSelectedItem;
    [NonSerialized] private GameObject mList;

    /// <summary>Called with the item when one is pressed in the list or selection changes to it.</summary>
    public event Action<string> onItemPressed;

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem != value)
            {
                Choose(value);
            }
        }
    }

    public bool isOpen
    {
        get { return mList != null; }
    }

    /// <summary>Selects the item without telling anyone and without touching the label.</summary>
    public void SelectWithoutNotifying(string item)
    {
        mSelectedItem = item;
    }

    /// <summary>The items, separated by ", ".</summary>
    public string GetItemsAsString()
    {
        return string.Join(", ", items);
    }

    /// <summary>The place of the selection in items, or -1.</summary>
    public int GetSelectedIndex()
    {
        return mSelectedItem == null ? -1 : items.IndexOf(mSelectedItem);
    }

    /// <summary>Shows the text on textLabel, whatever is selected.</summary>
    public void SetLabelText(string text)
    {
        if (textLabel != null)
        {
            textLabel.text = text;
        }
    }

    private void Choose(string item)
    {
        mSelectedItem = item;
        SetLabelText(item);
        if (onItemPressed != null)
        {
            onItemPressed(item);
        }
    }

    private void OnClick()
    {
        if (isOpen)
        {
            Close();
        }
        else if (enabled && items.Count > 0)
        {
            Open();
        }
    }

    private void OnDisable()
    {
        Close();
    }

    private void Open()
    {
        mList = NGUITools.AddChild(gameObject);
        mList.name = ListName;
        for (int i = 0; i < items.Count; i++)
        {
            string item = items[i];
            GameObject entry = NGUITools.AddChild(mList);
            entry.name = item;
            entry.transform.localPosition = new Vector3(0f, -i, 0f);
            UILabel label = entry.AddComponent<UILabel>();
            label.text = item;
            label.color = item == mSelectedItem ? highlightColor : Color.white;
            UIEventListener.Get(entry).onClick += go => OnItemClicked(item);
        }
    }

    private void OnItemClicked(string item)
    {
        Close();
        Choose(item);
    }

    private void Close()
    {
        if (mList != null)
        {
            NGUITools.Destroy(mList);
        }
        mList = null;
    }
}
