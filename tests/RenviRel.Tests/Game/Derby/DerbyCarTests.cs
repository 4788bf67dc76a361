using System.Linq;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Util;
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;

namespace RenviRel.Tests.Game.Derby
{
    public class DerbyCarTests : DerbyScene
    {
        // The game's first car, its prefab given a door, metal parts a and c, logs and a roof number.
        static DerbyCar SpawnCar()
        {
            Start();
            var prefab = Garage.CarDatabase.Cars[0];
            var damage = prefab.GetComponent<DerbyCarDamage>();
            var door = Part(prefab, "Door");
            var hinge = door.gameObject.AddComponent<HingePlaceholder>();
            // The door's HingeJoint is later checked for this anchor and this minimum limit of
            // -80. These values and those assertions must change together.
            hinge.Anchor = Vector3.forward;
            hinge.Limits.Min = -80f;
            damage.Doors.Add(door);
            // Later assertions expect metal_part_a to free the front logs and metal_part_c to free
            // the rear ones.
            damage.Fenders.AddRange(new[] { Part(prefab, "metal_part_a"), Part(prefab, "metal_part_c") });
            damage.LogsFront.Add(Part(prefab, "LogFront"));
            damage.LogsRear.Add(Part(prefab, "LogRear"));
            Part(prefab.GetComponent<DerbyCarVisuals>().RoofNumberPlateRoot, "Number").gameObject.AddComponent<TextMesh>();
            return (DerbyCar)Garage.SpawnCar(prefab, new GameObject().transform, new UpgradeLevels());
        }

        static Transform Part(Component parent, string name)
        {
            var part = new GameObject(name).AddComponent<BoxCollider>().transform;
            part.parent = parent.transform;
            return part;
        }

        [Fact]
        public void TheTruckHasPartsSkinNitroAndBreaksWhole()
        {
            StartDerby();
            var car = (DerbyCar)Derby.PlayerCar;
            var damage = car.VehicleDamage;
            var visuals = car.VehicleVisuals;
            var hinge = damage.Hood.GetComponent<HingeJoint>();
            Assert.Equal((Vector3.right, 20f, 20f), (hinge.axis, hinge.breakForce, hinge.breakTorque));
            Assert.Same(car.GetComponent<Rigidbody>(), damage.Hood.GetComponent<FixedJoint>().connectedBody);
            // Expected health is 10 for each bumper and 5 for the first exhaust.
            Assert.Equal(new[] { 10f, 10f, 5f }, new[] { damage.BumperFront, damage.BumperRear, damage.Exhausts[0] }.Select(p => p.GetComponent<VehiclePart>().Health));
            Assert.Same(visuals.DefaultBodyUpgrade.Skin, visuals.BodyMeshes[0].GetComponent<MeshRenderer>().sharedMaterial);
            Assert.False(visuals.RoofNumberPlateRoot.gameObject.activeSelf);
            visuals.SetNitroEffectsEnabled(true);
            Assert.True(damage.Exhausts[0].GetComponentInChildren<ParticleSystem>().isPlaying);

            // The part list is taken before Break, so it covers every part the truck had while it
            // was whole.
            var parts = car.GetComponentsInChildren<VehiclePart>();
            damage.Break();
            Assert.All(parts, part => Assert.True(part.IsBroken));
        }

        [Fact]
        public void ArmourDoorsLogsAxlesNitroAndRoofPlate()
        {
            var car = SpawnCar();
            var damage = car.VehicleDamage;
            damage.Armor = 5f;
            // Armour absorbs the loss first. From 5 armour, losing 3 leaves armour 2 and health
            // 100. Losing 8 more uses up the last 2 armour and takes 6 from health, giving 94.
            // Setting health back to 100 as a raised value leaves armour alone.
            damage.Health -= 3f;
            Assert.Equal((2f, 100f), (damage.Armor, damage.Health));
            damage.Health -= 8f;
            Assert.Equal((0f, 94f), (damage.Armor, damage.Health));
            damage.Armor = 5f;
            damage.Health = 100f;
            Assert.Equal((5f, 100f), (damage.Armor, damage.Health));

            var hinge = damage.Doors[0].GetComponent<HingeJoint>();
            Assert.Equal((Vector3.forward, -80f, 800f, 800f), (hinge.anchor, hinge.limits.min, hinge.breakForce, hinge.breakTorque));
            Assert.Equal((10f, 20f), (damage.Doors[0].GetComponent<FixedJoint>().breakForce, damage.Fenders[0].GetComponent<VehiclePart>().Health));

            // Parts a/b release the front logs, c/d the rear ones.
            var front = damage.LogsFront[0];
            var rear = damage.LogsRear[0];
            // After metal_part_a breaks, the front log is unparented and gets a 100 kg Rigidbody
            // and a convex MeshCollider. The rear log stays under the car until metal_part_c
            // breaks.
            Break(damage.Fenders[0]);
            Assert.Equal((null, 100f, true), (front.parent, front.GetComponent<Rigidbody>().mass, front.GetComponent<MeshCollider>().convex));
            Assert.Same(car.transform, rear.parent);
            Break(damage.Fenders[1]);
            Assert.Null(rear.parent);

            var wheels = car.WheelData;
            // The wheel colliders are broken in the order 0, 2, 1. The expected x scales are 0.01,
            // 0.01 and 0.4, and the untouched fourth wheel keeps 1.
            Break(wheels[0].Collider);
            Break(wheels[2].Collider);
            Break(wheels[1].Collider);
            Assert.Equal(new[] { 0.01f, 0.01f, 0.4f, 1f }, wheels.Take(4).Select(w => w.Collider.transform.localScale.x));

            // Nitro on the broken exhaust's root once the exhaust is gone; the roof plate shown and lettered.
            var visuals = car.VehicleVisuals;
            Break(damage.Exhausts[0]);
            // 5.1 seconds of game time pass before nitro is turned on, so the broken exhaust is
            // gone and the effect must play on its broken emission root.
            GameScene.Run(5.1f);
            visuals.SetNitroEffectsEnabled(true);
            Assert.True(visuals.ExhaustEmissionRootsBroken[0].GetComponentInChildren<ParticleSystem>().isPlaying);
            visuals.SetRoofNumberPlateEnabled(true);
            visuals.SetRoofNumberPlateText("7");
            Assert.Equal((true, "7"), (visuals.RoofNumberPlateRoot.gameObject.activeSelf, visuals.RoofNumberPlateRoot.GetComponentInChildren<TextMesh>().text));
        }

        [Fact]
        public void TheTrailerPassesLossesOnAndComesOffAtZero()
        {
            StartDerby(true);
            var car = ((DerbyCar)Derby.PlayerCar).VehicleDamage;
            var trailer = car.TrailerHolder.GetComponentInChildren<DerbyCarDamage>();
            Assert.Equal("TRAILER_001", trailer.GetComponent<AdvancedCar>().ID);
            Assert.Same(car.GetComponent<Rigidbody>(), trailer.GetComponent<ConfigurableJoint>().connectedBody);

            // A loss on the trailer is passed to the car as well. A trailer at 40 drops to 30 and
            // the car goes from 100 to 90. Setting the trailer to 0 removes its remaining 30, so
            // the car ends at 60.
            trailer.Health -= 10f;
            Assert.Equal((30f, 90f), (trailer.Health, car.Health));
            trailer.Health = 0f;
            GameScene.Run(0.1f);
            Assert.Equal((60f, false), (car.Health, Derby.HasFinished));
            // Once at zero, the trailer loses its joint and parent, goes back to layer 0 and has
            // every part broken. The derby is still not finished.
            Assert.Equal((null, null, 0), (trailer.GetComponent<ConfigurableJoint>(), trailer.transform.parent, trailer.gameObject.layer));
            Assert.All(trailer.GetComponentsInChildren<VehiclePart>(), part => Assert.True(part.IsBroken));
        }
    }
}
