using System;

namespace UnityEngine
{
    /// <summary>
    /// A joint that would pull the two bodies together like a spring: settings only.
    /// </summary>
    public class SpringJoint : Joint
    {
        public float spring = 2f;
        public float damper = 0.2f;
        public float maxDistance;
    }
}
