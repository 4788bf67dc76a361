using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace ZalvaTor.Props.Vehicles.Cars.BaseCar.Components
{
    /// <summary>
    /// The sounds of a car.
    /// </summary>
    public abstract class CarAudio : VehicleComponent
    {
    }
}
