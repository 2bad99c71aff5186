/*
 * Holds a private hide flag set to true; Awake and OnEnable are empty.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour
{
    private bool hide = true;

    private void Awake()
    {
    }

    private void OnEnable()
    {
    }
}
