using System;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars
{
    /// <summary>
    /// The state of one wheel: its collider, its visible model and what the last physics step
    /// found under it.
    /// </summary>
    [Serializable]
    public class WheelData
    {
        /// <summary>
        /// Position in the car's wheel list.
        /// </summary>
        public int Index;

        public WheelCollider Collider;
        public Vector3 ColliderStartingScale;

        /// <summary>
        /// Root of the visible wheel model.
        /// </summary>
        public Transform ModelAnchor;

        public bool IsGrounded;
        public WheelHit GroundHit;
        public bool IsSlipping;
        public bool IsBroken;
    }
}
