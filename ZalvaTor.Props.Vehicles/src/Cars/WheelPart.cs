using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars
{
    /// <summary>
    /// The breakable part on a wheel collider. It stays on the car when it breaks; the car's damage
    /// hides the wheel and drops its debris.
    /// </summary>
    public class WheelPart : VehiclePart
    {
        public delegate void WheelBrokeHandler(WheelData wheelData);
        public event WheelBrokeHandler OnWheelBroke;

        public WheelData WheelData;

        /// <summary>
        /// Loses health equal to the relative impact speed in m/s, unless the wheels are
        /// invulnerable.
        /// </summary>
        public override void OnHit(Collision collision, ContactPoint contact)
        {
            if (IsBroken || (Owner.VehicleDamage as AdvancedCar.Components.AdvancedCarDamage).AreWheelsInvulnerable) {
                return;
            }

            Health -= collision.relativeVelocity.magnitude;
        }

        public override void Break()
        {
            if (WheelData.IsBroken) {
                return;
            }

            WheelData.IsBroken = true;

            if (OnWheelBroke != null) {
                OnWheelBroke(WheelData);
            }
        }
    }
}
