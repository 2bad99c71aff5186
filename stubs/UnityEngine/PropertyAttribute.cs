using System;

namespace UnityEngine
{
    /// <summary>
    /// The base of the attributes that change how the inspector shows a field (Tooltip, Header).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
        /// <summary>
        /// The place of this attribute among the field's others, lowest first.
        /// </summary>
        public int order { get; set; }
    }
}
