using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace ZalvaTor.Props.Vehicles.Cars.BaseCar.Components
{
    /// <summary>
    /// Collision damage of a car.
    /// </summary>
    public abstract class CarDamage : VehicleDamage
    {
    }
}
