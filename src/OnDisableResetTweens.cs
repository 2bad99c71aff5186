using UnityEngine;

public class OnDisableResetTweens : MonoBehaviour
{
    /// <summary>
    /// 
    /// This script is used to reset ALL uTween scripts on the game object and it's children.
    /// It differs from uTweens own reset function in that it does not become confused by recursive tween calls.
    /// Also you can call it externally if you want to replay an animation from the start manually :)
    /// 
    /// Simply add this script to any game object with uTweens attached to make sure the object is reset to 
    /// it's original state when the game object is disabled (.SetActive(false))
    /// 
    /// </summary>

    void OnDisable()
    {
        ResetEffectRecursively(transform);
    }

    /// <summary>
    /// Call this function to reset the object to it's original state, and start running the tweens from the start.
    /// </summary>
    public void ResetAndPlay()
    {
        ResetEffectRecursively(transform, true);
    }

    /// <summary>
    /// Reset all uTween scripts on an object and it's children.
    /// </summary>
    /// <param name="play">If TRUE you can reset and immediately start the effect</param>
    public void ResetEffectRecursively(Transform t, bool play = false)
    {
        UITweener[] tweenScripts = t.GetComponents<UITweener>();
        if (tweenScripts.Length > 0)
        {
            for (int i = 0; i < tweenScripts.Length; i++)
            {
                tweenScripts[i].Reset();
                // Enabling after Reset lets a finished or disabled tweener run again. When this is
                // called from OnDisable, the tweeners stay enabled while the object is inactive.
                tweenScripts[i].enabled = true; // Hack needed to restart tweens if they are disabled.
            }
        }
        foreach (Transform child in t)
        {
            ResetEffectRecursively(child, play);
        }

    }
}
