using ZalvaTor.Tools;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
    /// <summary>
    /// The record of one hit on a vehicle.
    /// </summary>
    public class DamageInformation
    {
        public Collision Collision;
        public Vector3 ContactForce;
        public float Damage;
        public Vehicle Receiver;
        public Vehicle Inflicter;
        public ContactPoint ContactPoint;
        public bool HasContactPoint;
        public BoxColliderSplitter.BoxColliderSection BoxColliderSection;
    }
}
