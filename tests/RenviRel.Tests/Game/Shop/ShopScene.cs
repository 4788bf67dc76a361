using System;
using System.Linq;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using RenviRel.Tests.SparrowSdk;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.Game.Shop
{
    /// <summary>
    /// A fresh engine and SDK state (SparrowScene) per test, then the game's main menu, the tutorial declined if offered.
    /// </summary>
    public abstract class ShopScene : SparrowScene, IDisposable
    {
        public void Dispose() => Host.SceneBuilder = null;

        protected static void Open(params string[] presses)
        {
            GameScene.Load();
            GameScene.Run(1f);
            foreach (var name in Message != null ? presses.Prepend("No") : presses)
                Press(name);
        }

        protected static void Press(string name)
        {
            Assert.True(GameScene.Press(name), name);
            GameScene.Run(0.1f);
        }

        /// <summary>
        /// The open message box's text, else null.
        /// </summary>
        protected static string Message => MessageBox.Instance.IsActive ? ((DefaultMessageBoxContent)MessageBox.Instance.MessageBoxContent).TextMessage.text : null;
    }
}
