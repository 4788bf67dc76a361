/*
 * Tests collision damage on a built car. The constructor resets the scene, builds the car,
 * subscribes lists to the damage events and runs one frame, so every event a test triggers is
 * captured. Each test then feeds synthetic contacts through CarBuilder.Hit and checks health,
 * event payloads and the reported body section. The expected numbers fit damage of speed squared
 * over 100: 20 m/s gives 4, and 10 m/s gives 1 in the ramming test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;

namespace RenviRel.Tests.Vehicles
{
    public class CollisionDamageTests
    {
        readonly AdvancedCar car;
        readonly BoxCollider body;
        /// <summary>
        /// damaged and broken hold the payloads of OnDamaged and OnBroken. xUnit builds a new
        /// instance for each test, so both lists start empty.
        /// </summary>
        readonly List<DamageInformation> damaged = new List<DamageInformation>(), broken = new List<DamageInformation>();
        /// <summary>
        /// Every value passed to OnHealthChanged is recorded in order, so the last entry is the
        /// most recent health.
        /// </summary>
        readonly List<float> healths = new List<float>();

        public CollisionDamageTests()
        {
            CarBuilder.ResetScene();
            car = CarBuilder.Build();
            body = car.GetComponent<BoxCollider>();
            car.VehicleDamage.OnDamaged += damaged.Add;
            car.VehicleDamage.OnBroken += broken.Add;
            car.VehicleDamage.OnHealthChanged += healths.Add;
            Host.RunFrame();
        }

        /// <summary>
        /// A null thisCollider falls back to the car's BoxCollider. The relative velocity is -speed
        /// along z, and the contact point sits at z = 2.
        /// </summary>
        void HitWall(float speed, int layer = 0, Collider thisCollider = null) =>
            CarBuilder.Hit(car, thisCollider ?? body, CarBuilder.Wall(layer), new Vector3(0f, 0f, -speed), new Vector3(0f, 0f, 2f));

        [Fact]
        public void HittingAWallAt20MsCosts4Health()
        {
            // 20² / 100 = 4 damage, leaving 100 - 4 = 96. One OnDamaged event fires and OnBroken
            // does not fire.
            HitWall(20f);

            Assert.Equal(96f, car.VehicleDamage.Health, 3);
            Assert.Equal(4f, Assert.Single(damaged).Damage, 3);
            Assert.Equal(96f, healths[healths.Count - 1], 3);
            Assert.Empty(broken);
        }

        [Fact]
        public void AVehicleRammingFromBehindAddsItsSpeedWeightedByAlignment()
        {
            // The attacker spawns 5 m behind the car on the z axis.
            var attacker = CarBuilder.Build("Attacker", new Vector3(0f, 0f, -5f));
            var received = new List<DamageInformation>();
            car.VehicleDamage.OnDamagedByVehicle += received.Add;
            // Both cars move along +z, so the alignment factor in the comment below is 1. The
            // attacker's 20 m/s and the car's 10 m/s are in place for three 0.02 s frames before
            // the contact is fed.
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
            attacker.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 20f);
            for (var i = 0; i < 3; i++)
                Host.RunFrame(0.02f);

            CarBuilder.Hit(car, body, attacker.GetComponent<BoxCollider>(), new Vector3(0f, 0f, -10f), new Vector3(0f, 0f, -2f));

            // 10 m/s relative: 1; ramming: (20² - 1 * 10²) * 0.03 = 9
            Assert.Equal(90f, car.VehicleDamage.Health, 3);
            // Total damage is 1 + 9 = 10, giving 100 - 10 = 90. OnDamagedByVehicle reports the
            // attacking car as Inflicter.
            Assert.Same(attacker, Assert.Single(received).Inflicter);
        }

        [Fact]
        public void WheelPropsAndIgnoreDamageContactsCostNothing()
        {
            // Three contacts are expected to cost nothing: one on a wheel collider, one against a
            // wall on the props layer and one against a wall on the ignore-damage layer.
            HitWall(20f, 0, car.WheelColliders[0]);
            HitWall(21f, CarBuilder.PropsLayer);
            HitWall(22f, CarBuilder.IgnoreDamageLayer);

            Assert.Equal(100f, car.VehicleDamage.Health);
            Assert.Empty(damaged);
        }

        [Fact]
        public void HealthStaysWithinZeroAndMaxAndBreaksOnce()
        {
            // Setting health above the maximum clamps it to 100.
            car.VehicleDamage.Health = 150f;
            Assert.Equal(100f, car.VehicleDamage.Health);

            // 110² / 100 = 121 damage exceeds the 100 health, so health clamps to 0 and the car
            // breaks. The second hit still raises OnDamaged, giving a count of 2, but OnBroken
            // fires only once.
            HitWall(110f);
            HitWall(120f);

            Assert.Equal(0f, car.VehicleDamage.Health);
            Assert.True(car.VehicleDamage.IsBroken);
            Assert.Single(broken);
            Assert.Equal(2, damaged.Count);
        }

        [Fact]
        public void AnInvincibleVehicleKeepsItsHealth()
        {
            // Without this flag a 50 m/s hit would cost 50² / 100 = 25.
            car.VehicleDamage.IsInvincible = true;

            HitWall(50f);

            Assert.Equal(100f, car.VehicleDamage.Health);
        }

        [Fact]
        public void TheBodySectionOfTheContactIsReported()
        {
            // Contact (0.9, 0, 1.9) is expected in section (1, 1) and contact (-0.9, 0, -2) in
            // section (0, 0). The far point at z = -9 is expected to get no section at all.
            CarBuilder.Hit(car, body, CarBuilder.Wall(), new Vector3(0f, 0f, -20f), new Vector3(0.9f, 0f, 1.9f));
            CarBuilder.Hit(car, body, CarBuilder.Wall(), new Vector3(0f, 0f, 21f), new Vector3(-0.9f, 0f, -2f));
            CarBuilder.Hit(car, body, CarBuilder.Wall(), new Vector3(0f, 0f, 22f), new Vector3(0f, 0f, -9f));

            Assert.Equal((1, 1), (damaged[0].BoxColliderSection.X, damaged[0].BoxColliderSection.Z));
            Assert.Equal((0, 0), (damaged[1].BoxColliderSection.X, damaged[1].BoxColliderSection.Z));
            Assert.Null(damaged[2].BoxColliderSection);
        }
    }
}
