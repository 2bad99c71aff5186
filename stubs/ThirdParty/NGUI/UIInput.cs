// A working replacement of NGUI's UIInput written for this project.
using UnityEngine;

/// <summary>
/// A text field. NGUI's camera sends what the player types to the selected field as OnInput; the
/// field adds it to its text, shows the text in label and sends functionName to eventReceiver (its
/// own object when not set) with the text, so the receiver holds what is typed as it is typed.
/// </summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    private string mText = string.Empty;

    private void OnInput(string input)
    {
        mText += input;
        label.text = mText;
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
    }
}
