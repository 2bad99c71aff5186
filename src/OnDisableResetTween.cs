/*
 * When disabled, walks this object's transform hierarchy depth-first, calling Reset on every
 * UITweener found and leaving each one enabled.
 */
using UnityEngine;

public class OnDisableResetTween : MonoBehaviour {
    void OnDisable()
    {
        ResetEffectRecursively(transform);
    }

    public void ResetEffectRecursively(Transform t)
    {
        UITweener[] tweens = t.GetComponents<UITweener>();
        if (tweens.Length > 0)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].Reset();
                tweens[i].enabled = true;
            }
        }


        foreach (Transform child in t)
        {
            ResetEffectRecursively(child);
        }
    }
}
