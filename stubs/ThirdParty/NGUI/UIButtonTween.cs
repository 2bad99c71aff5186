// A working replacement of NGUI's UIButtonTween written for this project.
using UnityEngine;

/// <summary>
/// Plays the tweens of tweenTarget (its own object when not set; with includeChildren also those
/// under it) when the button is clicked. playDirection Reverse plays them backwards; resetOnPlay
/// starts them from the beginning; eventReceiver and callWhenFinished are handed to the tweens so
/// the receiver hears when each one finishes.
/// </summary>
public class UIButtonTween : MonoBehaviour
{
    public enum Direction
    {
        Reverse = -1,
        Forward = 1,
    }

    public GameObject tweenTarget;
    public bool includeChildren = false;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay = false;
    public GameObject eventReceiver;
    public string callWhenFinished;

    private void OnClick()
    {
        if (enabled)
        {
            Play(true);
        }
    }

    /// <summary>Plays the tweens forward (or backward when playDirection is Reverse); false turns that round.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        bool playForward = playDirection == Direction.Reverse ? !forward : forward;
        foreach (UITweener tw in tweens)
        {
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                tw.eventReceiver = eventReceiver;
                tw.callWhenFinished = callWhenFinished;
            }
            tw.Play(playForward);
            if (resetOnPlay)
            {
                tw.Reset();
            }
        }
    }
}
