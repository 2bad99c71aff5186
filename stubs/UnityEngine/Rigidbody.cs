using System;

namespace UnityEngine
{
    /// <summary>
    /// A body the physics engine would move. No physics runs here: the settings are plain state and
    /// nothing moves by itself.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;

        /// <summary>
        /// The centre of mass in the object's own space.
        /// </summary>
        public Vector3 centerOfMass = Vector3.zero;
    }
}
