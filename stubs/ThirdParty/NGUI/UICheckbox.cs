// A working replacement of NGUI's UICheckbox written for this project.
using System;
using UnityEngine;

/// <summary>
/// A checkbox, or a radio button when radioButtonRoot is set. A click toggles it; a checked radio
/// button stays checked when clicked. Checking a radio button unchecks the other checkboxes under
/// the same root that share that root. checkSprite is shown (alpha 1) while checked and hidden
/// (alpha 0) otherwise. Each change after Start sends functionName to eventReceiver with the new
/// state; before Start the state is only recorded, and Start then unchecks the rest of the group
/// if this one is checked.
/// </summary>
public class UICheckbox : MonoBehaviour
{
    public UIWidget checkSprite;
    public Transform radioButtonRoot;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    [SerializeField] private bool mChecked = false;
    [NonSerialized] private bool mStarted = false;

    public bool isChecked
    {
        get { return mChecked; }
        set { Set(value); }
    }

    private void Start()
    {
        mStarted = true;
        ShowState();
        if (mChecked)
        {
            UncheckOthers();
        }
    }

    private void OnClick()
    {
        if (!enabled || (radioButtonRoot != null && mChecked))
        {
            return;
        }
        Set(!mChecked);
    }

    private void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            ShowState();
            return;
        }
        if (mChecked == state)
        {
            return;
        }
        if (state)
        {
            UncheckOthers();
        }
        mChecked = state;
        ShowState();
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void UncheckOthers()
    {
        if (radioButtonRoot == null)
        {
            return;
        }
        foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
        {
            if (other != this && other.radioButtonRoot == radioButtonRoot)
            {
                other.Set(false);
            }
        }
    }

    private void ShowState()
    {
        if (checkSprite != null)
        {
            checkSprite.alpha = mChecked ? 1f : 0f;
        }
    }
}
