using System;

namespace UnityEngine
{
    /// <summary>
    /// What a raycast hit. The stand-in's Physics never hits anything, so a hit only holds what its
    /// maker set: the collider, and from it the transform and the rigidbody it belongs to.
    /// </summary>
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        public Collider collider
        {
            get { return m_Collider; }
            set { m_Collider = value; }
        }

        /// <summary>
        /// The transform of the collider hit, or null.
        /// </summary>
        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        /// <summary>
        /// The rigidbody the collider hit is attached to (on its object or a parent), or null.
        /// </summary>
        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }
    }
}
