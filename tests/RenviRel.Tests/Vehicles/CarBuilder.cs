using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Tools;

namespace RenviRel.Tests.Vehicles
{
    /// <summary>
    /// Builds six-wheel AdvancedCars as a scene holds them: a car prefab, spawned with Instantiate as the game does.
    /// Body: a 2 x 1 x 4 box collider (split front/rear x left/right) and a mesh of its 8 corners. Wheels 0/1 front,
    /// 2/3 middle, 4/5 rear; each anchor holds a "Model" mesh. Audio has a clip for every sound.
    /// </summary>
    public static class CarBuilder
    {
        public const int VehiclesLayer = 8, VehicleIgnoreLayer = 9, PropsLayer = 10, IgnoreDamageLayer = 11;

        /// <summary>A fresh scene (new temporary data folder) with the layers the vehicle library uses.</summary>
        public static void ResetScene()
        {
            Host.Reset(Path.Combine(Path.GetTempPath(), "renvirel-tests", Path.GetRandomFileName()));
            Host.DefineLayer(VehiclesLayer, "Vehicles");
            Host.DefineLayer(VehicleIgnoreLayer, "VehicleIgnore");
            Host.DefineLayer(PropsLayer, "Props");
            Host.DefineLayer(IgnoreDamageLayer, "IgnoreDamage");
        }

        /// <summary>A car prefab: change its components' fields before spawning it.</summary>
        public static AdvancedCar CreatePrefab(string name = "Car")
        {
            var root = Host.CreatePrefab(name);
            root.layer = VehiclesLayer;
            root.AddComponent<Rigidbody>();
            var box = root.AddComponent<BoxCollider>();
            box.size = new Vector3(2f, 1f, 4f);

            var damage = root.AddComponent<AdvancedCarDamage>();
            damage.Colliders = new[] { new BoxColliderSplitter { BoxCollider = box } };

            var visuals = root.AddComponent<AdvancedCarVisuals>();
            visuals.BodyMeshes = new[] { AddMesh(Child(root, "Body", Vector3.zero), 1f, 0.5f, 2f) };

            var audio = root.AddComponent<AdvancedCarAudio>();
            audio.ClipEngine = Clip("Engine");
            audio.ClipSlip = Clip("Slip");
            audio.ClipTireContact = Clip("Tires");
            audio.CrashSounds = new[] { Clip("Crash") };

            root.AddComponent<CarConfigurator>();

            var car = root.AddComponent<AdvancedCar>();
            car.COM = Child(root, "COM", new Vector3(0f, -0.3f, 0f)).transform;
            car.EngineSettings = new EngineSettings();
            car.WheelColliders = new List<WheelCollider>();
            for (var i = 0; i < 6; i++)
            {
                var anchor = Child(root, "WheelAnchor" + i, new Vector3(i % 2 == 0 ? -1f : 1f, -0.5f, 1.5f * (1 - i / 2)));
                AddMesh(Child(anchor, "Model", Vector3.zero), 0.1f, 0.4f, 0.4f);
                car.WheelAnchors.Add(anchor.transform);
                car.WheelColliders.Add(Child(root, "Wheel" + i, Vector3.zero).AddComponent<WheelCollider>());
            }
            return car;
        }

        public static AdvancedCar Spawn(AdvancedCar prefab, Vector3 position = default) =>
            (AdvancedCar)Object.Instantiate(prefab, position, Quaternion.identity);

        public static AdvancedCar Build(string name = "Car", Vector3 position = default) => Spawn(CreatePrefab(name), position);

        /// <summary>What the physics engine would deliver to `receiver` for one contact.</summary>
        public static void Hit(Component receiver, Collider thisCollider, Collider otherCollider, Vector3 relativeVelocity, Vector3 point) =>
            Host.DeliverCollision(receiver.gameObject, new Collision(otherCollider, relativeVelocity, new ContactPoint(point, Vector3.up, thisCollider, otherCollider)));

        /// <summary>A static obstacle (a wall) on the given layer.</summary>
        public static BoxCollider Wall(int layer = 0)
        {
            var wall = new GameObject("Wall") { layer = layer };
            return wall.AddComponent<BoxCollider>();
        }

        public static void SetGrounded(AdvancedCar car, bool grounded, float sidewaysSlip = 0f)
        {
            foreach (var wheel in car.WheelColliders)
            {
                wheel.isGrounded = grounded;
                wheel.GroundHit = new WheelHit { sidewaysSlip = sidewaysSlip };
            }
        }

        static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = localPosition;
            return go;
        }

        static MeshFilter AddMesh(GameObject go, float x, float y, float z)
        {
            go.AddComponent<MeshRenderer>();
            var filter = go.AddComponent<MeshFilter>();
            var vertices = new List<Vector3>();
            for (var i = 0; i < 8; i++)
                vertices.Add(new Vector3(i % 2 == 0 ? -x : x, i / 2 % 2 == 0 ? -y : y, i / 4 == 0 ? -z : z));
            filter.sharedMesh = new Mesh { vertices = vertices.ToArray() };
            return filter;
        }

        static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
    }
}
