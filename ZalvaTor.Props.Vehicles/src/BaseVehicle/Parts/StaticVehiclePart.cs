/*
 * A part without joints that loses health equal to the relative impact speed of each hit and, on
 * breaking, can gain a Rigidbody so that the detached piece falls freely.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Parts
{
    public class StaticVehiclePart : VehiclePart
    {
        public bool AttachRigidbodyOnBreak = true;

        public override void OnHit(Collision collision, ContactPoint point)
        {
            if (IsBroken) {
                return;
            }

            // A 30 m/s impact removes 30 of the default 100 health.
            var damage = collision.relativeVelocity.magnitude;

            Health -= damage;
        }

        public override void Break()
        {
            base.Break();

            if (AttachRigidbodyOnBreak) {
                gameObject.AddComponent<Rigidbody>();
            }
        }
    }
}
