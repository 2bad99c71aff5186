using System;

namespace UnityEngine
{
    /// <summary>
    /// A bundle of downloaded assets. The stand-in downloads nothing, so a bundle holds nothing and
    /// every load answers null, as Unity does for a name that is not in the bundle.
    /// </summary>
    public class AssetBundle : Object
    {
        public Object Load(string name, Type type)
        {
            return null;
        }
    }
}
