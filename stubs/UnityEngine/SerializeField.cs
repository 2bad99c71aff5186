using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a private field to be saved with its object (and so copied by Instantiate and set by a view).
    /// The game also puts it on properties, which Unity allows but ignores.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }
}
