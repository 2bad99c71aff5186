// Stand-in for Unity's LayerMask: the built-in layer names, no layers of the project's own.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's LayerMask, this struct holds no mask value and has no conversions to or from
    /// int.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = Array.IndexOf(names, name);
                if (layer >= 0 && name.Length > 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
