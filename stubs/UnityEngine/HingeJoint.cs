using System;

namespace UnityEngine
{
    /// <summary>
    /// A joint that would let the body turn around one axis: settings only.
    /// </summary>
    public class HingeJoint : Joint
    {
        /// <summary>
        /// The spring that would turn the hinge towards its target. A struct, handed out as a copy:
        /// change the copy, then assign it back.
        /// </summary>
        public JointSpring spring { get; set; }
    }
}
