// A working replacement of NGUI's UIButton written for this project.
using System;
using UnityEngine;

/// <summary>
/// A clickable button. Whether it can be clicked is its collider's enabled state (NGUI's camera only
/// reaches enabled colliders); a button without a collider keeps the state itself.
/// </summary>
public class UIButton : MonoBehaviour
{
    [NonSerialized] private bool mEnabledWithoutCollider = true;

    public bool isEnabled
    {
        get
        {
            Collider col = collider;
            return col != null ? col.enabled : mEnabledWithoutCollider;
        }
        set
        {
            Collider col = collider;
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                mEnabledWithoutCollider = value;
            }
        }
    }

    /// <summary>
    /// Sent by NGUI's camera when the button is pressed (true) and released (false). NGUI tints the
    /// button's widget here; nothing is drawn in this replacement, so the base does nothing and
    /// subclasses hook in by overriding it.
    /// </summary>
    public virtual void OnPress(bool isPressed)
    {
    }
}
