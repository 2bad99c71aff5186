using System;

namespace UnityEngine
{
    /// <summary>
    /// The spring settings of a HingeJoint. A struct: change a copy, then assign it back.
    /// </summary>
    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }
}
