using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a field out of the inspector; it is still saved. The game also puts it on properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute
    {
    }
}
