using System;
using System.IO;
using RenviRel.Gui.MessageBox;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Tests.Game.Garage
{
    /// <summary>
    /// The game's start on a save of the test's own, which a restart loads again.
    /// </summary>
    public abstract class GarageTest : IDisposable
    {
        readonly string save = Directory.CreateTempSubdirectory("garage").FullName;

        protected GarageTest() => Host.Reset(save);

        public void Dispose() => Host.SceneBuilder = null;

        protected static GarageManager Garage => Manager<GarageManager>.Instance;

        protected static PlayerProfile Profile => PlayerProfile.Instance;

        protected static Menu ActiveMenu => Manager<MenuManager>.Instance.ActiveMenu;

        protected static T Menu<T>() where T : Menu => Manager<MenuManager>.Instance.GetMenu<T>();

        protected static string BoxText => MessageBox.Instance.MessageBoxContent.TextMessage.text;

        /// <summary>
        /// Starts the game, declining the tutorial a fresh save offers.
        /// </summary>
        protected static void Start()
        {
            GameScene.Load();
            GameScene.Run(1f);
            GameScene.Press("No");
        }

        protected void Restart()
        {
            Host.Reset(save);
            Start();
        }

        protected static void Press(params string[] names)
        {
            foreach (var name in names)
            {
                Assert.True(GameScene.Press(name), name);
                GameScene.Run(0.1f);
            }
        }
    }
}
