using UnityEngine;

/// <summary>
/// The indicator of a secret gift waiting; GameControlUI.ToggleGiftIndicator shows and hides it.
/// </summary>
public class SecretGiftIndicator : MonoSingleton<SecretGiftIndicator>
{
}
