using System;

namespace UnityEngine
{
    /// <summary>
    /// Physics queries. The stand-in simulates no physics and keeps no colliders in a world, so a
    /// ray never hits anything.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Casts the ray against the colliders in the layers of layerMask: always false, with an
        /// empty hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
