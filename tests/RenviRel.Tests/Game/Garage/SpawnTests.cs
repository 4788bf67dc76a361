/*
 * Checks that the player's car spawned into a derby carries the garage's choices: the car, its
 * armor upgrade, its skin and a higher engine torque scale. It also checks that the test car
 * prefab is spawned instead when it is forced, or when the selected slot has no car.
 */
using RenviRel.Cars.DerbyCar;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.Game.Garage
{
    public class SpawnTests : GameTest
    {
        [Fact]
        public void TheDerbyGetsTheSelectedCarWithItsUpgradesBoostsAndSkins()
        {
            Start();
            Profile.Dollars = 5750;
            Profile.VCAmount = 20;
            // 5000 of the dollars buy TRUCK_002's slot, as in SlotTests. The rest of the money is
            // spent in the upgrade menu.
            Press("Garage", "NextCar", "BoxCoinsButton", "Yes", "Upgrade", "0_Armor plates", "Buy", "1_Flames", "Buy", "Back", "Back");
            Press("Start", "Start", "Next", "Buy", "Buy", "Start");

            var car = (DerbyCar)Derby.PlayerCar;
            Assert.Equal("TRUCK_002", car.ID);
            Assert.Equal("Cars", car.transform.parent.name);
            Assert.Equal(1, car.Configurator.UpgradeLevels.Armor);
            // Armor upgrade level 1 gives a MaxArmor of 50.
            Assert.Equal(50f, car.VehicleDamage.MaxArmor);
            // The torque scale ends up 1.5 times the database value for this car.
            Assert.Equal(Garage.CarDatabase.Cars[1].EngineSettings.TorqueScale * 1.5f, car.EngineSettings.TorqueScale);
            Assert.Equal("Flames", car.GetComponentInChildren<MeshRenderer>().material.name);
        }

        [Fact]
        public void TheTestCarStandsInWhenForcedOrWhenTheSlotHasNoCar()
        {
            Start();
            var spawnPoint = new GameObject("SpawnPoint").transform;
            Garage.TestCarPrefab = Garage.CarDatabase.Cars[2];

            // Forcing the test car overrides a slot that has a car. Clearing the slot's car gives
            // the same test car without forcing.
            Garage.ForceUseTestCar = true;
            Assert.Equal("TRUCK_003", Garage.SpawnPlayerCar(spawnPoint).ID);
            Garage.ForceUseTestCar = false;
            Garage.SelectedCarSlot.Car = null;
            Assert.Equal("TRUCK_003", Garage.SpawnPlayerCar(spawnPoint).ID);
        }
    }
}
