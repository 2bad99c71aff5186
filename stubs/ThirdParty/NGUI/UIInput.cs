// A working replacement of NGUI's UIInput written for this project.
using UnityEngine;

/// <summary>
/// A text field. NGUI's camera sends what the player types to the selected field as OnInput; the
/// field adds it to its text (a backspace erases the last character, other control characters are
/// not added), shows the text in label and sends functionName to eventReceiver (its own object when
/// not set) with the text, so the receiver holds what is typed as it is typed.
/// </summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    private string mText = string.Empty;

    private void OnInput(string input)
    {
        foreach (char c in input)
        {
            if (c == '\b')
            {
                if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
            }
            else if (c >= ' ')
            {
                mText += c;
            }
        }
        label.text = mText;
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
    }
}
