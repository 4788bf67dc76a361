using System;
using System.IO;
using System.Linq;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorial;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using Object = UnityEngine.Object;

namespace RenviRel.Tests.Game.Tutorial
{
    public class TutorialTests : IDisposable
    {
        private readonly string save = Directory.CreateTempSubdirectory("tutorial").FullName;

        public TutorialTests()
        {
            Host.Reset(save);
            GameScene.Load();
            GameScene.Run(1f);
        }

        // The level builder outlives Host.Reset: later tests start without the game's.
        public void Dispose() => Host.SceneBuilder = null;

        private static TutorialManager Tutorial => Manager<TutorialManager>.Instance;

        private static Menu Top => Manager<MenuManager>.Instance.ActiveMenu;

        [Fact]
        public void TheWalkthroughRunsFromTheIntroToTheOutroAndIsNotOfferedAgain()
        {
            Assert.True(Tutorial.IsIntroPromptActive);
            Step("Yes", typeof(OcMainMenu), "Press the START", "Start", "SoundToggle");
            Step("Start", typeof(MissionSelectMenu), "Select your first truck derby", "Derby1");
            Step("Derby1", typeof(MissionSelectMenu), "Press here to start", "Start", "Derby1");
            Step("Start", typeof(CarSelectionMenu), "This is your current stock truck", "Next");
            Step("Next", typeof(BoostShopMenu), "This is the place", "Buy");
            Step("Buy#1", typeof(BoostShopMenu), "Good job", "Start");
            // topped up to 10 VC, spent on the nitro
            Assert.Equal(0, PlayerProfile.Instance.VCAmount);
            Assert.Equal("NITRO_001", Manager<GarageManager>.Instance.BoostStorage.GetBoost(0).ID);

            var derby = ToTheRace();
            Assert.False(Manager<GuiManager>.Instance.IsBlockadeEnabled);
            Assert.True(Manager<MenuManager>.Instance.UseHardwareButtons);
            Escape();
            // the retired player levels up, so the game over menu opens an XP reward box
            derby.CompletionXP = new[] { 100, 100, 100, 100 };
            Step("Retire", typeof(EndPositionMenu), "", "Next");
            Walk("Next");
            GameScene.Run(1f);
            Assert.False(MessageBox.Instance.IsActive);
            Assert.Equal(2, PlayerProfile.Instance.Level);
            Step("Next", typeof(MissionSelectMenu), "Select your first truck race", "TrailerDerby");
            Step("TrailerDerby", typeof(MissionSelectMenu), "Press here to start", "Start", "TrailerDerby");
            Step("Start", typeof(CarSelectionMenu), "Press the UPGRADE", "Upgrade");
            Step("Upgrade", typeof(CarUpgradeMenu), "Buy this upgrade", "Buy");
            Step("Buy", typeof(CarUpgradeMenu), "Well done! Now let's return", "Back");
            Step("Back", typeof(CarSelectionMenu), "Now take a look", "NextCar");
            Step("NextCar", typeof(CarSelectionMenu), "This is the best truck", "NextCar");
            Step("NextCar", typeof(CarSelectionMenu), "This truck is your best option", "Back");

            // Step11's first stage ran once, so the outro shows once
            Assert.True(GameScene.Press("Back"));
            Assert.Single(MessageBox.Instance.GetComponentsInChildren<DefaultMessageBoxContent>(true));
            Step("Close", typeof(MissionSelectMenu), "");
            Assert.False(Tutorial.IsTutorialActive);
            Assert.False(Manager<GuiManager>.Instance.IsBlockadeEnabled);

            Host.Reset(save);
            GameScene.Load();
            GameScene.Run(1f);
            Assert.IsType<OcMainMenu>(Top);
            Assert.False(MessageBox.Instance.IsActive);
        }

        [Fact]
        public void OnlyTheStepsComponentsTakePressesAndTheBoostStepRefundsOwnedBoosts()
        {
            var garage = Manager<GarageManager>.Instance;
            garage.BoostStorage.AddBoost(garage.GetCarBoostByID("ARMOR_001"));
            garage.BoostStorage.AddBoost(garage.GetCarBoostByID("ARMOR_001"));
            PlayerProfile.Instance.VCAmount = 3;

            Walk("Yes");
            Assert.False(GameScene.Press("Garage"));
            Walk("Start");
            Escape();
            Assert.IsType<MissionSelectMenu>(Top);
            Walk("Derby1", "Start", "Next");
            Assert.Equal(0, garage.BoostStorage.BoostCount);
            Assert.Equal(23, PlayerProfile.Instance.VCAmount);

            Assert.False(GameScene.Press("Buy#2"));
            Assert.False(GameScene.Press("Start"));
            Walk("Buy#1");
            Assert.False(GameScene.Press("Buy#1"));
            Assert.Equal(13, PlayerProfile.Instance.VCAmount);
        }

        [Fact]
        public void QuittingFromThePauseMenuAsksAndYesEndsTheTutorialOnTheMainMenu()
        {
            Walk("Yes", "Start", "Derby1", "Start", "Next", "Buy#1");
            ToTheRace();
            Escape();
            Walk("Quit");
            Assert.True(MessageBox.Instance.IsActive);
            Walk("No");
            Assert.IsType<OcPauseMenu>(Top);
            Assert.True(Tutorial.IsTutorialActive);

            Walk("Quit", "Yes");
            Assert.IsType<OcMainMenu>(Top);
            Assert.Null(Manager<GameModeManager>.Instance.GameMode);
            Assert.False(Tutorial.IsTutorialActive);
            // not completed: offered again
            Assert.True(Tutorial.IsIntroPromptActive);
        }

        /// <summary>
        /// Presses each through GuiManager (it must be taken), then runs 0.1 s, as the game's start does.
        /// </summary>
        private static void Walk(params string[] names)
        {
            foreach (var name in names)
            {
                Assert.True(GameScene.Press(name), name);
                GameScene.Run(0.1f);
            }
        }

        /// <summary>
        /// Presses it, then checks the top menu, the tooltip's start and the names that take a press.
        /// </summary>
        private static void Step(string press, Type menu, string toolTip, params string[] pressable)
        {
            Walk(press);
            Assert.IsType(menu, Top);
            Assert.StartsWith(toolTip, Tutorial.ToolTipText);
            if (pressable.Length > 0)
                Assert.Equal(pressable, Object.FindObjectsOfType<GuiComponent>().Where(Manager<GuiManager>.Instance.IsInteractable).Select(c => c.name));
        }

        private static DerbyGameMode ToTheRace()
        {
            Walk("Start");
            GameScene.Run(3.5f);
            return (DerbyGameMode)Manager<GameModeManager>.Instance.GameMode;
        }

        private static void Escape()
        {
            Host.PressKey(KeyCode.Escape);
            Host.RunFrame();
            Host.ReleaseKey(KeyCode.Escape);
        }
    }
}
