using System;
using System.IO;
using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;

namespace RenviRel.Tests.Game.Derby
{
    /// <summary>The game's derby, driven through its menus.</summary>
    public abstract class DerbyScene : GameTest
    {
        /// <summary>Starts Derby1 (3 opponents), or TrailerDerby, with the default car and trailer.</summary>
        protected static void StartDerby(bool trailer = false)
        {
            Start();
            Press(trailer ? new[] { "Start", "TrailerDerby", "Start", "Next", "Next", "Start" } : new[] { "Start", "Start", "Next", "Start" });
        }

        protected static void Break(Component part) => part.GetComponent<VehiclePart>().Health = 0f;

        /// <summary>What the game logs while the action runs.</summary>
        protected static string Logged(Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            action();
            Console.SetOut(console);
            return log.ToString();
        }
    }
}
