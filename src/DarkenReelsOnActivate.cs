/*
 * Darkens the reels through WinBoxes whenever this object is enabled, and undarkens them on
 * disable.
 */
using UnityEngine;

public class DarkenReelsOnActivate : MonoBehaviour
{
    public bool unDarkenOnDeactivate = true;

    private void OnEnable()
    {
        WinBoxes.Instance.DarkenReels();
    }

    private void OnDisable()
    {
        WinBoxes.Instance.Undarken();
    }

}
