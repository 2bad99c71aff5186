using UnityEngine;

/// <summary>
/// This class will prevent the Last Touched event from fire when drag events are moving across the UI. 
/// This comes to light when clicking a button accidentally drags a scroll list, and that drag event triggers a button.
/// Sometimes! Not all the time.
/// Attach this script to the same game object as a UIButton.
/// </summary>
public class AccidentalDragButton : MonoBehaviour
{
    const string EVENT_NAME = "OnClick";

    public GameObject eventReciever;

    #region Fields
    [SerializeField]
    private float accidentalDragMagnitude = 16f;

    private Vector2 draggedAmountSincePressed;
    #endregion
    
    #region Editor fields

    /// <summary>
    /// The method to call on the object when clicked;
    /// eventReceiver needs to be set.
    /// </summary>
    public string callWhenFinished = string.Empty;
    #endregion

    public void OnClick()
    {
        // Example: a drag totalling (10, 13) has a magnitude of about 16.4, which is over 16, so
        // the click is dropped.
        if (draggedAmountSincePressed.magnitude > accidentalDragMagnitude)
        {
            return;
        }

        // DontRequireReceiver means a missing method on the receiver is ignored, with no error.
        eventReciever.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // The drag total is reset only on press, so it covers the whole press up to the click.
            draggedAmountSincePressed = Vector2.zero;
        }
    }

    void OnDrag(Vector2 delta)
    {
        draggedAmountSincePressed += delta;
    }
}
