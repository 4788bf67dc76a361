using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Tools;

// The vehicle library's example: two six-wheel cars, one driven into the other. The engine stand-in runs the
// frames; as it simulates no physics, the example sets the velocities and delivers the crash's contacts itself.
static class Program
{
    static readonly Dictionary<AdvancedCar, List<string>> brokenParts = new Dictionary<AdvancedCar, List<string>>();

    static void Main()
    {
        Host.Reset(Path.Combine(Path.GetTempPath(), "vehicles-example"));
        Host.DefineLayer(8, "Vehicles");
        Host.DefineLayer(9, "VehicleIgnore");
        Host.DefineLayer(10, "Props");
        Host.DefineLayer(11, "IgnoreDamage");

        var red = BuildCar("Red", new Vector3(0f, 0f, 6f));
        var blue = BuildCar("Blue", Vector3.zero);

        // Blue drives at 20 m/s (72 km/h) toward Red, which stands still.
        blue.MotorInput = 1f;
        blue.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 20f);
        Host.RunSeconds(1f);
        Print("Before the crash", red, blue);

        // Blue's front meets Red's rear: bumpers and a wheel on each side touch. Red takes 4 for the 20 m/s contact
        // plus 12 for being rammed; for Blue, the faster one, the ramming term is negative, so its body keeps its health.
        var relative = new Vector3(0f, 0f, 20f);
        Crash(red, blue, -relative, "BumperRear", 4);
        Crash(blue, red, relative, "BumperFront", 0);
        Host.RunSeconds(1f);
        Print("After Blue drove into Red at 20 m/s", red, blue);
    }

    static void Crash(AdvancedCar receiver, AdvancedCar other, Vector3 relativeVelocity, string bumper, int wheel)
    {
        var otherBody = other.GetComponent<BoxCollider>();
        var bumperCollider = receiver.transform.Find(bumper).GetComponent<Collider>();
        var wheelCollider = receiver.WheelColliders[wheel];
        Host.DeliverCollision(receiver.gameObject, new Collision(otherBody, relativeVelocity,
            new ContactPoint(bumperCollider.transform.position, Vector3.up, bumperCollider, otherBody),
            new ContactPoint(wheelCollider.transform.position, Vector3.up, wheelCollider, otherBody)));
    }

    static void Print(string title, params AdvancedCar[] cars)
    {
        Console.WriteLine(title);
        foreach (var car in cars)
        {
            var damage = car.VehicleDamage;
            var parts = brokenParts[car];
            Console.WriteLine("  " + car.name + ": health " + damage.Health + "/" + damage.MaxHealth + ", speed " + car.SpeedKmh.ToString("0") +
                " km/h, gear " + car.GearIndex + (damage.IsBroken ? ", wrecked" : ""));
            Console.WriteLine("    broken parts: " + (parts.Count == 0 ? "none" : string.Join(", ", parts)));
            Console.WriteLine("    wheels: " + string.Join(" ", car.WheelData.Select(w => w.Index + (w.IsBroken ? ":broken" : ":ok"))));
        }
    }

    /// <summary>
    /// A car as a scene holds it: body collider, damage, visuals, COM, six wheel anchors (each with a model) and
    /// colliders; then bumpers (no joints) and doors (hinged) as parts. Built inactive, so Awake runs once it is set up.
    /// </summary>
    static AdvancedCar BuildCar(string name, Vector3 position)
    {
        var root = new GameObject(name) { layer = 8 };
        root.SetActive(false);
        root.transform.position = position;
        root.AddComponent<Rigidbody>();
        root.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
        root.AddComponent<AdvancedCarDamage>().Colliders = new BoxColliderSplitter[0];
        root.AddComponent<AdvancedCarVisuals>();
        var car = root.AddComponent<AdvancedCar>();
        car.EngineSettings = new EngineSettings();
        car.COM = Child(root, "COM", Vector3.zero);
        car.WheelColliders = new List<WheelCollider>();
        for (var i = 0; i < 6; i++)
        {
            var anchor = Child(root, "WheelAnchor" + i, new Vector3(i % 2 == 0 ? -1f : 1f, -0.5f, 1.5f * (1 - i / 2)));
            Child(anchor.gameObject, "Model", Vector3.zero);
            car.WheelAnchors.Add(anchor);
            car.WheelColliders.Add(Child(root, "Wheel" + i, Vector3.zero).gameObject.AddComponent<WheelCollider>());
        }
        root.SetActive(true);

        var damage = car.VehicleDamage;
        brokenParts[car] = new List<string>();
        damage.OnPartBroken += (part, owner) => brokenParts[car].Add(part.name);
        foreach (var (partName, x, z) in new[] { ("BumperFront", 0f, 2f), ("BumperRear", 0f, -2f), ("DoorLeft", -1f, 0f), ("DoorRight", 1f, 0f) })
        {
            var piece = Child(root, partName, new Vector3(x, 0f, z));
            piece.gameObject.AddComponent<BoxCollider>();
            var hinged = partName.StartsWith("Door");
            if (hinged)
                piece.gameObject.AddComponent<HingeJoint>().connectedBody = root.GetComponent<Rigidbody>();
            damage.AddPart(piece, hinged ? -1f : 10f, hinged, false);
        }
        foreach (var wheel in car.WheelColliders)
            wheel.isGrounded = true;
        return car;
    }

    static Transform Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.parent = parent.transform;
        child.localPosition = localPosition;
        return child;
    }
}
