// A working replacement of NGUI's UISlider written for this project.
using System;
using UnityEngine;

/// <summary>
/// A slider holding a value from 0 to 1. The foreground (the bar) is scaled along the slider's
/// direction to that part of its full size. Each change, and Start, calls onValueChange and sends
/// functionName to eventReceiver with the value.
/// </summary>
public class UISlider : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    public Transform foreground;
    public Direction direction = Direction.Horizontal;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    [SerializeField] private float rawValue = 1f;
    [NonSerialized] private bool mHaveFullSize = false;
    [NonSerialized] private Vector3 mFullSize;

    public event Action<float> onValueChange;

    /// <summary>The value, clamped to 0..1.</summary>
    public float sliderValue
    {
        get { return rawValue; }
        set { Set(value, false); }
    }

    private void Awake()
    {
        FindFullSize();
    }

    private void Start()
    {
        Set(rawValue, true);
    }

    private void FindFullSize()
    {
        if (!mHaveFullSize && foreground != null)
        {
            mHaveFullSize = true;
            mFullSize = foreground.localScale;
        }
    }

    private void Set(float input, bool force)
    {
        float val = Mathf.Clamp01(input);
        if (!force && val == rawValue)
        {
            return;
        }
        rawValue = val;
        FindFullSize();
        if (foreground != null)
        {
            Vector3 scale = foreground.localScale;
            if (direction == Direction.Horizontal)
            {
                scale.x = mFullSize.x * val;
            }
            else
            {
                scale.y = mFullSize.y * val;
            }
            foreground.localScale = scale;
        }
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
        }
        if (onValueChange != null)
        {
            onValueChange(val);
        }
    }
}
