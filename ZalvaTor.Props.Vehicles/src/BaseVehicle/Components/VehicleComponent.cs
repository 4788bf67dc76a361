using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
    /// <summary>
    /// A part of a vehicle's behaviour. The vehicle hands itself over once all its components are
    /// collected.
    /// </summary>
    public abstract class VehicleComponent : MonoBehaviour
    {
        public Vehicle Vehicle { get; private set; }

        public void SetVehicle(Vehicle vehicle)
        {
            Vehicle = vehicle;

            OnVehicleSet();
        }

        protected virtual void OnVehicleSet()
        {
        }
    }
}
