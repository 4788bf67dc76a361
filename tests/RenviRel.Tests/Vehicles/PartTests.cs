/*
 * Tests detachable parts registered through VehicleDamage.AddPart and AddTrailerPart. The
 * constructor builds a car and records each part passed to OnPartBroken. Piece builds a child
 * object with a collider, a rigidbody and a given number of FixedJoints to the car. Hit drives a
 * part's own collider into a wall at the part's position. The tests cover health clamping, loss
 * from hits and joint breaks, detachment and timed removal, the returned part type and
 * BreakAllParts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;

namespace RenviRel.Tests.Vehicles
{
    public class PartTests
    {
        readonly AdvancedCar car;
        /// <summary>
        /// Parts are stored in the order they break; the owner argument of the event is dropped.
        /// </summary>
        readonly List<VehiclePart> brokenParts = new List<VehiclePart>();

        public PartTests()
        {
            CarBuilder.ResetScene();
            car = CarBuilder.Build();
            car.VehicleDamage.OnPartBroken += (part, owner) => brokenParts.Add(part);
            Host.RunFrame();
        }

        /// <summary>A piece of the car with a collider, a rigidbody and `joints` fixed joints to the car.</summary>
        Transform Piece(string name, int joints)
        {
            var piece = new GameObject(name);
            piece.transform.parent = car.transform;
            piece.AddComponent<BoxCollider>();
            piece.AddComponent<Rigidbody>();
            for (var i = 0; i < joints; i++)
                piece.AddComponent<FixedJoint>().connectedBody = car.GetComponent<Rigidbody>();
            return piece.transform;
        }

        void Hit(VehiclePart part, float speed) =>
            CarBuilder.Hit(car, part.GetComponent<Collider>(), CarBuilder.Wall(), new Vector3(0f, 0f, -speed), part.transform.position);

        [Fact]
        public void AHitDoorLosesHealthAndFallsOffAtZero()
        {
            var door = car.VehicleDamage.AddPart(Piece("Door", 1), false, false);
            // Part health clamps to its 100 maximum.
            door.Health = 150f;
            Assert.Equal(100f, door.Health);

            // A 30 m/s hit costs 30, leaving 100 - 30 = 70. The 80 m/s hit then exceeds the 70
            // left and breaks the door.
            Hit(door, 30f);
            Assert.Equal(70f, door.Health, 3);

            Hit(door, 80f);
            // One frame later the broken door is unparented and keeps a rigidbody.
            Host.RunFrame();

            Assert.True(door.IsBroken);
            Assert.Null(door.transform.parent);
            Assert.NotNull(door.GetComponent<Rigidbody>());
            Assert.Same(door, Assert.Single(brokenParts));
            Host.RunSeconds(5.1f);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not detect. The door is gone 5.1 s after breaking.
            Assert.True(door == null);
        }

        [Fact]
        public void APartWithoutJointsLosesThemAndOneWithJointsKeepsThem()
        {
            // The overload taking a float sets health to 10. This call yields a StaticVehiclePart
            // whose joints and rigidbody are gone after a frame. With true as the first flag, the
            // test expects a JointVehiclePart that keeps both joints.
            var bumper = car.VehicleDamage.AddPart(Piece("Bumper", 2), 10f, false, false);
            var hood = car.VehicleDamage.AddPart(Piece("Hood", 2), true, false);
            Host.RunFrame();

            Assert.IsType<StaticVehiclePart>(bumper);
            Assert.Equal(10f, bumper.Health);
            Assert.Empty(bumper.GetComponents<Joint>());
            Assert.Null(bumper.GetComponent<Rigidbody>());
            Assert.IsType<JointVehiclePart>(hood);
            Assert.Equal(2, hood.GetComponents<Joint>().Length);
        }

        [Fact]
        public void AJointPartLosesHealthAsItsJointsBreak()
        {
            var hood = car.VehicleDamage.AddPart(Piece("Hood", 2), true, false);

            // With two joints, breaking one costs half of the 100 health, leaving 50, and the part
            // is not yet broken.
            Host.BreakJoint(hood.GetComponents<Joint>()[0], 100f);
            Assert.Equal(50f, hood.Health, 3);
            Assert.Empty(brokenParts);

            // Breaking the remaining joint breaks the part, and OnPartBroken fires once.
            Host.BreakJoint(hood.GetComponent<Joint>(), 100f);
            Assert.True(hood.IsBroken);
            Assert.Same(hood, Assert.Single(brokenParts));
        }

        [Fact]
        public void BreakAllPartsBreaksEveryPartAndWheel()
        {
            var door = car.VehicleDamage.AddPart(Piece("Door", 0), false, false);
            var hood = car.VehicleDamage.AddPart(Piece("Hood", 1), true, false);

            car.VehicleDamage.BreakAllParts();

            Assert.True(door.IsBroken && hood.IsBroken);
            Assert.All(car.WheelData, wheel => Assert.True(wheel.IsBroken));
            // 8 = the door and the hood plus the six wheels, so wheels are also reported through
            // OnPartBroken.
            Assert.Equal(8, brokenParts.Count);
        }

        [Fact]
        public void ATrailerPartUsesTheGivenColliderAndHealth()
        {
            var trailer = Piece("Trailer", 1);
            var box = new GameObject("TrailerBox").AddComponent<BoxCollider>();
            var mesh = new GameObject("TrailerMesh").AddComponent<MeshFilter>();

            // The trailer part uses the separately created box as its collider, with health 40,
            // instead of anything found on the piece.
            var part = car.VehicleDamage.AddTrailerPart(trailer, box, mesh, 40f, false);

            Assert.IsType<JointVehiclePart>(part);
            Assert.Same(box, part.Collider);
            Assert.Equal(40f, part.Health);
            car.VehicleDamage.BreakAllParts();
            Assert.Contains(part, brokenParts);
        }
    }
}
