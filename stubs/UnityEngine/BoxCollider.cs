using System;

namespace UnityEngine
{
    /// <summary>
    /// A box-shaped collider given by its centre and size in the object's own space.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box in world space: the centre moved as the object's points are, the size times the
        /// object's scale in the world (rotation is not taken into account).
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scaled = Vector3.Scale(size, WorldScale());
                Vector3 worldSize = new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z));
                return new Bounds(transform.TransformPoint(center), worldSize);
            }
        }
    }
}
