// A working replacement of NGUI's UICamera written for this project.
using UnityEngine;

/// <summary>
/// NGUI's input camera. No touches are read here: the host sends NGUI's messages (OnClick, OnPress,
/// OnDrag) itself, and sets hoveredObject to the object under the touch when it matters.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The object under the mouse or touch, or null.</summary>
    public static GameObject hoveredObject;
}
