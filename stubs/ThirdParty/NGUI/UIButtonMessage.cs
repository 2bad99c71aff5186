// A working replacement of NGUI's UIButtonMessage written for this project.
using UnityEngine;

/// <summary>
/// Sends functionName to target (its own object when target is not set) when the button is clicked,
/// or pressed or released if trigger says so. The button's object goes along as the argument.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    private void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    private void OnPress(bool isPressed)
    {
        if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
        {
            Send();
        }
    }

    private void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
