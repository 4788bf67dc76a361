using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.MessageBox;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using RenviRel.Tests.SparrowSdk;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Tests.Game
{
    /// <summary>
    /// The game's start on a save of the test's own (SparrowScene's DataPath), which a restart loads again.
    /// </summary>
    public abstract class GameTest : SparrowScene
    {
        protected static GarageManager Garage => Manager<GarageManager>.Instance;

        protected static PlayerProfile Profile => PlayerProfile.Instance;

        protected static MenuManager Menus => Manager<MenuManager>.Instance;

        protected static Menu ActiveMenu => Menus.ActiveMenu;

        protected static T Menu<T>() where T : Menu => Menus.GetMenu<T>();

        protected static DerbyGameMode Derby => (DerbyGameMode)Manager<GameModeManager>.Instance.GameMode;

        /// <summary>
        /// The open message box's text, else null.
        /// </summary>
        protected static string Message => MessageBox.Instance.IsActive ? MessageBox.Instance.MessageBoxContent.TextMessage.text : null;

        /// <summary>
        /// Starts the game, declining the tutorial if offered.
        /// </summary>
        protected static void Start()
        {
            GameScene.Load();
            GameScene.Run(1f);
            if (Message != null)
                Press("No");
        }

        /// <summary>
        /// Starts the game again on the same save, as a new run.
        /// </summary>
        protected void Restart()
        {
            ResetEngineAndSdk();
            Start();
        }

        /// <summary>
        /// Presses each through GuiManager (it must be taken), then runs 0.1 s.
        /// </summary>
        protected static void Press(params string[] names)
        {
            foreach (var name in names)
            {
                Assert.True(GameScene.Press(name), name);
                GameScene.Run(0.1f);
            }
        }

        protected static void Escape()
        {
            Host.PressKey(KeyCode.Escape);
            Host.RunFrame();
            Host.ReleaseKey(KeyCode.Escape);
        }
    }
}
