using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating
{
    /// <summary>
    /// Turns upgrade levels into the car's engine torque, brake torque, wheel health and maximum
    /// health. Each level adds its factor of the car's base value.
    /// </summary>
    public class CarConfigurator : VehicleComponent
    {
        public UpgradeLevels UpgradeLevels;

        public float EngineFactorPerLevel = 0.1f;
        public float BrakesFactorPerLevel = 0.1f;
        public float WheelsFactorPerLevel = 0.25f;
        public float ArmorFactorPerLevel = 0.1f;

        float baseTorqueScale;
        float baseBrakeTorque;
        float baseWheelHealth;
        float baseMaxHealth;

        /// <summary>
        /// The base values are recorded once, so applying again never compounds; the prefab's own
        /// levels apply at once.
        /// </summary>
        protected override void OnVehicleSet()
        {
            base.OnVehicleSet();

            var car = (AdvancedCar)Vehicle;

            baseTorqueScale = car.EngineSettings.TorqueScale;
            baseBrakeTorque = car.BrakeTorque;
            baseWheelHealth = car.VehicleDamage.WheelHealth;
            baseMaxHealth = car.VehicleDamage.MaxHealth;

            ApplyUpgrades();
        }

        public void ApplyUpgrades()
        {
            var car = (AdvancedCar)Vehicle;
            var damage = car.VehicleDamage;

            car.EngineSettings.TorqueScale = baseTorqueScale * (1 + UpgradeLevels.Engine * EngineFactorPerLevel);
            car.BrakeTorque = baseBrakeTorque * (1 + UpgradeLevels.Brakes * BrakesFactorPerLevel);

            damage.WheelHealth = baseWheelHealth * (1 + UpgradeLevels.Wheels * WheelsFactorPerLevel);

            foreach (var wheelData in car.WheelData) {
                if (!wheelData.IsBroken) {
                    wheelData.Collider.GetComponent<WheelPart>().Health = damage.WheelHealth;
                }
            }

            damage.MaxHealth = baseMaxHealth * (1 + UpgradeLevels.Armor * ArmorFactorPerLevel);
        }
    }
}
