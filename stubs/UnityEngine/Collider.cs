using System;

namespace UnityEngine
{
    /// <summary>
    /// The shape an object can be clicked or hit on. No physics runs; the collider keeps whether it
    /// is on. Its bounds are an empty box at the object's position.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>
        /// The box the collider fills in world space.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>
        /// The rigidbody on this object or the nearest parent that has one, or null.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// The scale of the object in the world: the local scales of it and its parents multiplied
        /// (rotation is not taken into account).
        /// </summary>
        protected Vector3 WorldScale()
        {
            Vector3 scale = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                scale = Vector3.Scale(scale, t.localScale);
            }
            return scale;
        }
    }
}
