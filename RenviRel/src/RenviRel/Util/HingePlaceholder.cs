using System;
using UnityEngine;

namespace RenviRel.Util
{
    /// <summary>
    /// Describes the hinge that DerbyCarDamage builds on a door or the hood; anchor and axis are in
    /// the part's local space.
    /// </summary>
    public class HingePlaceholder : MonoBehaviour
    {
        public Vector3 Anchor;
        public Vector3 Axis;
        public HingeLimits Limits;
        public bool UseLimits;

        /// <summary>
        /// Angle limits in degrees.
        /// </summary>
        [Serializable]
        public struct HingeLimits
        {
            public float Min;
            public float Max;
            public float Bounciness;

            public JointLimits ToJointLimits()
            {
                return new JointLimits { min = Min, max = Max, bounciness = Bounciness };
            }
        }
    }
}
