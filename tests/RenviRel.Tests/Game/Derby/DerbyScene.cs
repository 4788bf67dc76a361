using System;
using System.IO;
using GameAnalyticsSDK.Wrapper;
using RenviRel.Gameplay.GameModes.Derby;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;

namespace RenviRel.Tests.Game.Derby
{
    /// <summary>A fresh engine per test; the game as GameScene builds it, driven through its menus.</summary>
    public abstract class DerbyScene : IDisposable
    {
        protected DerbyScene()
        {
            Host.Reset(Directory.CreateTempSubdirectory("derby").FullName);
            GA_Wrapper.Events.Clear();
        }

        // The level builder outlives Host.Reset: later tests start without the game's.
        public void Dispose() => Host.SceneBuilder = null;

        protected static MenuManager Menus => Manager<MenuManager>.Instance;

        protected static DerbyGameMode Derby => (DerbyGameMode)Manager<GameModeManager>.Instance.GameMode;

        /// <summary>The main menu, the tutorial declined.</summary>
        protected static void LoadGame()
        {
            GameScene.Load();
            GameScene.Run(1f);
            Press("No");
        }

        /// <summary>Starts Derby1 (3 opponents), or TrailerDerby, with the default car and trailer.</summary>
        protected static void StartDerby(bool trailer = false)
        {
            LoadGame();
            Press(trailer ? new[] { "Start", "TrailerDerby", "Start", "Next", "Next", "Start" } : new[] { "Start", "Start", "Next", "Start" });
        }

        protected static void Break(Component part) => part.GetComponent<VehiclePart>().Health = 0f;

        protected static void Escape()
        {
            Host.PressKey(KeyCode.Escape);
            Host.RunFrame();
            Host.ReleaseKey(KeyCode.Escape);
        }

        protected static void Press(params string[] names)
        {
            foreach (var name in names)
            {
                Assert.True(GameScene.Press(name), name);
                GameScene.Run(0.1f);
            }
        }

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
