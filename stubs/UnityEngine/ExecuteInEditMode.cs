using System;

namespace UnityEngine
{
    /// <summary>
    /// Makes Unity run a script in the editor too, not only in play mode. There is no editor here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
