using System;

namespace UnityEngine
{
    /// <summary>
    /// The look of Unity's immediate-mode GUI: an asset with nothing in it here.
    /// </summary>
    public class GUISkin : ScriptableObject
    {
    }
}
