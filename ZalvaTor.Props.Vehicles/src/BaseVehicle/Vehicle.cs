/*
 * Base for vehicles: Awake finds the damage and visuals components, lets the subclass register
 * more, then hands each registered component this vehicle in registration order. Collisions on the
 * vehicle's body, and those forwarded from jointed parts, go through ProcessCollision, which
 * raises the general collision event and, when the other body is a vehicle, the vehicle-collision
 * event and OnBump. Subclasses can refresh signed speed values in three units from the Rigidbody
 * velocity.
 */
using ZalvaTor.Gameplay;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle
{
    /// <summary>
    /// A base abstract class to represent any vehicle
    /// </summary>
    public abstract class Vehicle : Controllable
    {
        public string ID;

        /// <summary>
        /// Layer for the vehicle.
        /// </summary>
        public int VehicleLayer { get; private set; }

        #region CoM and Speed Stuff

        public Transform COM;

        public float SpeedMs { get; protected set; }
        public float SpeedKmh { get; protected set; }
        public float SpeedMph { get; protected set; }

        #endregion

        public delegate void CollisionEventHandler(Vehicle vehicle, Collision collision);
        public event CollisionEventHandler OnCollision;

        public delegate void VehicleCollisionEventHandler(Vehicle receiver, Vehicle inflicter, Collision collision);
        public event VehicleCollisionEventHandler OnVehicleCollision;

        #region Vehicle Components

        public VehicleDamage VehicleDamage { get; private set; }
        public VehicleVisuals VehicleVisuals { get; private set; }

        /// <summary>
        /// Filled only through GetVehicleComponent; the capacity of 8 is an initial size, not a
        /// limit.
        /// </summary>
        List<VehicleComponent> VehicleComponents = new List<VehicleComponent>(8);

        protected abstract void AssignVehicleComponents();


        #endregion

        protected override void Awake()
        {
            base.Awake();

            // COM must be assigned before Awake, since its local position becomes the Rigidbody's
            // center of mass.
            ResetCenterOfMass();

            VehicleLayer = LayerMask.NameToLayer("Vehicles");

            VehicleDamage = GetVehicleComponent<VehicleDamage>();
            VehicleVisuals = GetVehicleComponent<VehicleVisuals>();

            // Runs after the two built-in lookups, so subclasses can rely on VehicleDamage and
            // VehicleVisuals and add further components with GetVehicleComponent.
            AssignVehicleComponents();

            ActivateVehicleComponents();
        }

        protected virtual void Start()
        {
            // Applied again in Start, which runs after Awake.
            ResetCenterOfMass();
        }
        
        [ContextMenu("Reset CoM")]
        public void ResetCenterOfMass()
        {
            GetComponent<Rigidbody>().centerOfMass = COM.transform.localPosition;
        }

        /// <summary>
        /// A missing component is returned as null and not registered, so it never receives
        /// SetVehicle.
        /// </summary>
        protected T GetVehicleComponent<T>() where T : VehicleComponent {
            var comp = GetComponent<T>();
            if (comp != null) {
                VehicleComponents.Add(comp);
            }
            return comp;
        }

        void ActivateVehicleComponents()
        {
            for (var i = 0; i < VehicleComponents.Count; i++) {
                VehicleComponents[i].SetVehicle(this);
            }
        }

        protected virtual void OnCollisionEnter(Collision collision) {
            ProcessCollision(collision);
        }

        public virtual void ProcessCollision(Collision collision)
        {
            if (OnCollision != null) {
                OnCollision(this, collision);
            }

            var otherRigidbody = collision.rigidbody;

            // Only bodies on the Vehicles layer that carry a Vehicle component count as vehicle
            // contacts.
            if (otherRigidbody != null && otherRigidbody.gameObject.layer == VehicleLayer) {
                var otherVehicle = otherRigidbody.GetComponent<Vehicle>();

                if (otherVehicle != null) {
                    if (OnVehicleCollision != null) {
                        OnVehicleCollision(this, otherVehicle, collision);
                    }

                    OnBump(otherVehicle, collision);
                }
            }
        }

        protected virtual void OnBump(Vehicle otherVehicle, Collision collision)
        {
        }

        protected void UpdateSpeedCalculations()
        {
            SpeedMs = CalculateSpeedMs();
            // One speed calculation feeds all three units: 10 m/s gives 36 km/h and 22.37 mph.
            SpeedKmh = SpeedMs * 3.6f;
            SpeedMph = SpeedMs * 2.237f;
        }

        protected float CalculateSpeedMs()
        {
            // The sign comes from the local y of velocity crossed with the right axis, which is
            // positive when moving along transform.forward and negative in reverse.
            Vector3 cross = Vector3.Cross(GetComponent<Rigidbody>().velocity, transform.right);
            Vector3 local = Quaternion.Inverse(transform.rotation) * cross;

            // The magnitude uses only the forward and right components, so vertical motion is
            // ignored: 10 m/s straight forward gives +10 and 10 m/s backward gives -10.
            Vector2 localXZ = new Vector2(Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward), Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.right));

            return Mathf.Sign(local.y) * localXZ.magnitude;
        }

        protected float CalculateSpeedMph()
        {
            return CalculateSpeedMs() * 2.237f;
        }

        protected float CalculateSpeedKmh()
        {
            return CalculateSpeedMs() * 3.6f;
        }
    }
}
