// A working replacement of NGUI's TypewriterEffect written for this project.
using System;
using UnityEngine;

/// <summary>
/// Put on a UILabel: the label's text is typed out again from empty, a fixed number of characters
/// per second of game time; when all of it shows, the effect removes itself.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
    private const float CharsPerSecond = 40f;

    [NonSerialized] private UILabel mLabel;
    [NonSerialized] private string mText;
    [NonSerialized] private float mElapsed;

    private void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
            {
                Destroy(this);
                return;
            }
            mText = mLabel.text;
            mElapsed = 0f;
        }
        mElapsed += Time.deltaTime;
        int shown = Mathf.Min(mText.Length, Mathf.FloorToInt(mElapsed * CharsPerSecond));
        mLabel.text = mText.Substring(0, shown);
        if (shown >= mText.Length)
        {
            Destroy(this);
        }
    }
}
