/*
 * Tests CarConfigurator upgrade levels. Levels set on the prefab reach spawned cars but leave the
 * prefab's own settings unchanged. Levels added with += sum with the existing ones, and calling
 * ApplyUpgrades twice gives the same result as once. A wheel already at zero health stays broken
 * when wheel upgrades apply.
 */
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.Cars;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;

namespace RenviRel.Tests.Vehicles
{
    public class UpgradeTests
    {
        public UpgradeTests() => CarBuilder.ResetScene();

        [Fact]
        public void SpawnedCarsGetThePrefabsLevelsPlusTheAddedOnesWithoutCompounding()
        {
            var prefab = CarBuilder.CreatePrefab();
            prefab.GetComponent<CarConfigurator>().UpgradeLevels = new UpgradeLevels { Engine = 1 };

            var car = CarBuilder.Spawn(prefab);
            // Engine level 1 scales torque to 1.1 on the spawned car, while the prefab stays at 1.
            Assert.Equal(1.1f, car.EngineSettings.TorqueScale, 4);
            Assert.Equal(1f, prefab.EngineSettings.TorqueScale);

            // as the garage spawns a player's car: the player's levels are added, then applied
            car.Configurator.UpgradeLevels += new UpgradeLevels { Armor = 3, Brakes = 2, Engine = 1, Wheels = 2 };
            car.Configurator.ApplyUpgrades();
            car.Configurator.ApplyUpgrades();

            // Engine 1 + 1 = 2 gives 1.2. Brakes 2 gives 25000 * 1.2 = 30000. Wheels 2 gives 10 *
            // 1.5 = 15 on every wheel. Armor 3 gives 100 * 1.3 = 130 for both maximum and current
            // health.
            Assert.Equal(1.2f, car.EngineSettings.TorqueScale, 4);
            Assert.Equal(30000f, car.BrakeTorque, 1);
            Assert.Equal(15f, car.VehicleDamage.WheelHealth, 4);
            Assert.All(car.WheelColliders, wheel => Assert.Equal(15f, wheel.GetComponent<WheelPart>().Health, 4));
            Assert.Equal(130f, car.VehicleDamage.MaxHealth, 4);
            Assert.Equal(130f, car.VehicleDamage.Health, 4);
        }

        [Fact]
        public void ABrokenWheelStaysBrokenWhenUpgradesApply()
        {
            var car = CarBuilder.Build();
            car.WheelColliders[0].GetComponent<WheelPart>().Health = 0f;

            car.Configurator.UpgradeLevels = new UpgradeLevels { Wheels = 1 };
            car.Configurator.ApplyUpgrades();

            // The broken wheel keeps 0 health, while wheel 1 gets 10 * 1.25 = 12.5 from Wheels
            // level 1.
            Assert.Equal(0f, car.WheelColliders[0].GetComponent<WheelPart>().Health);
            Assert.True(car.WheelData[0].IsBroken);
            Assert.Equal(12.5f, car.WheelColliders[1].GetComponent<WheelPart>().Health, 4);
        }
    }
}
