/*
 * Tests wheel damage. The constructor records each wheel passed to OnWheelBroken. HitWheel drives
 * one wheel collider into a wall with a sideways +x velocity at the wheel's position. The tests
 * cover breaking with debris and timed removal, wear below the breaking point, invulnerability,
 * and single and full repair.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.Cars;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;

namespace RenviRel.Tests.Vehicles
{
    public class WheelTests
    {
        readonly AdvancedCar car;
        readonly List<WheelPart> brokenWheels = new List<WheelPart>();

        public WheelTests()
        {
            CarBuilder.ResetScene();
            car = CarBuilder.Build();
            car.VehicleDamage.OnWheelBroken += (wheel, owner) => brokenWheels.Add(wheel);
            Host.RunFrame();
        }

        void HitWheel(int index, float speed) =>
            CarBuilder.Hit(car, car.WheelColliders[index], CarBuilder.Wall(), new Vector3(speed, 0f, 0f), car.WheelColliders[index].transform.position);

        [Fact]
        public void AWheelHitHardEnoughBreaksAndDropsItsModel()
        {
            var wheel = car.WheelData[0];

            // A 20 m/s hit exceeds the wheel's 10 health and breaks it. The collider shrinks to
            // 0.4, the model anchor is hidden, and a clone on the vehicle-ignore layer with a
            // rigidbody falls away. The car's own health stays at 100.
            HitWheel(0, 20f);

            Assert.True(wheel.IsBroken);
            Assert.Same(wheel, Assert.Single(brokenWheels).WheelData);
            Assert.Equal(new Vector3(0.4f, 0.4f, 0.4f), wheel.Collider.transform.localScale);
            Assert.False(wheel.ModelAnchor.gameObject.activeSelf);
            var debris = GameObject.Find("WheelAnchor0(Clone)");
            Assert.Equal(CarBuilder.VehicleIgnoreLayer, debris.layer);
            Assert.NotNull(debris.GetComponent<Rigidbody>());
            Assert.Equal(100f, car.VehicleDamage.Health);
            Host.RunSeconds(5.1f);
            Assert.True(debris == null);
        }

        [Fact]
        public void AHitBelowItsHealthOnlyWearsTheWheel()
        {
            // A 6 m/s hit costs 6 of the wheel's 10 health, leaving 4 without breaking it.
            HitWheel(1, 6f);

            Assert.Equal(4f, car.WheelColliders[1].GetComponent<WheelPart>().Health, 3);
            Assert.Empty(brokenWheels);
        }

        [Fact]
        public void InvulnerableWheelsTakeNoHits()
        {
            car.VehicleDamage.AreWheelsInvulnerable = true;

            HitWheel(0, 20f);

            Assert.Empty(brokenWheels);
        }

        [Fact]
        public void ARepairedWheelGetsTheHealthOfANewWheelAndCanBreakAgain()
        {
            var wheel = car.WheelData[2];
            // The scale is captured before the break so the repaired scale can be compared with
            // it.
            var scale = wheel.Collider.transform.localScale;
            HitWheel(2, 20f);

            car.VehicleDamage.RepairWheel(2);

            Assert.False(wheel.IsBroken);
            Assert.True(wheel.ModelAnchor.gameObject.activeSelf);
            Assert.Equal(scale, wheel.Collider.transform.localScale);
            Assert.Equal(car.VehicleDamage.WheelHealth, wheel.Collider.GetComponent<WheelPart>().Health);
            // The repaired wheel breaks again at 30 m/s, giving a second OnWheelBroken event.
            HitWheel(2, 30f);
            Assert.Equal(2, brokenWheels.Count);
        }

        [Fact]
        public void RepairWheelsRepairsEveryWheel()
        {
            car.VehicleDamage.BreakAllParts();

            car.VehicleDamage.RepairWheels();

            Assert.All(car.WheelData, wheel => Assert.False(wheel.IsBroken));
            // Every wheel goes back to the base wheel health of 10.
            Assert.All(car.WheelColliders, collider => Assert.Equal(10f, collider.GetComponent<WheelPart>().Health));
        }
    }
}
