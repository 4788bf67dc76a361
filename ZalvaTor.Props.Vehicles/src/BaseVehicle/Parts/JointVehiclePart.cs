/*
 * Ties a jointed part's health to how many of its joints are still intact, and forwards collisions
 * on the part's own Rigidbody to the owner's damage component.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Parts
{
    [RequireComponent(typeof(Rigidbody))]
    public class JointVehiclePart : VehiclePart
    {
        int jointsLeft;

        int totalJoints;

        protected override void Awake()
        {
            base.Awake();

            var joints = GetComponents<Joint>();
            totalJoints = joints.Length;

            jointsLeft = totalJoints;

            UpdateHealth();
        }

        void OnJointBreak(float force)
        {
            jointsLeft--;

            UpdateHealth();
        }

        void OnCollisionEnter(Collision collision)
        {
            if (IsBroken || Owner == null) {
                return;
            }

            // Contacts with the owner's own body are ignored.
            if (collision.rigidbody != Owner.GetComponent<Rigidbody>()) {
                Owner.VehicleDamage.OnPartCollision(this, collision);
            }
        }

        void UpdateHealth()
        {
            // Health is the intact fraction of MaxHealth: four joints with one broken give 3/4 ×
            // 100 = 75, and the last break gives zero, which breaks the part.
            Health = ((float)jointsLeft / (float)totalJoints) * MaxHealth;
        }
    }
}
