// A working replacement of NGUI's UIInput written for this project.
using UnityEngine;

/// <summary>
/// A text field. NGUI's camera sends what the player types to the selected field as OnInput; the
/// field adds it to its text and shows the text in label. A return submits: functionName is sent to
/// eventReceiver (its own object when not set) with the text.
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
            if (c == '\r' || c == '\n')
            {
                GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
                receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
                return;
            }
            mText += c;
            label.text = mText;
        }
    }
}
