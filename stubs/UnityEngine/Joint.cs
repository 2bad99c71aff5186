using System;

namespace UnityEngine
{
    /// <summary>
    /// What joins an object's body to another body. No physics runs: the settings are plain state.
    /// </summary>
    public class Joint : Component
    {
        /// <summary>
        /// The body this one is joined to, or null for a fixed point in the world.
        /// </summary>
        public Rigidbody connectedBody;

        /// <summary>
        /// Where the joint sits, in the object's own space.
        /// </summary>
        public Vector3 anchor = Vector3.zero;
    }
}
