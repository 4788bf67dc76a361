/*
 * Walks the first-run tutorial from the intro prompt through the boost shop, the first derby, the
 * upgrade step and the truck tour to the outro. At each step, Step presses one button and checks
 * the top menu, the start of the tooltip and the exact list of interactable GUI components. The
 * scene is loaded without the harness's Start, so each test begins with the tutorial offered. The
 * tests also check that boosts owned beforehand are refunded at the boost step, and that quitting
 * from the pause menu ends the tutorial without completing it.
 */
using System;
using System.Linq;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using RenviRel.Management.Tutorial;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using Object = UnityEngine.Object;

namespace RenviRel.Tests.Game.Tutorial
{
    public class TutorialTests : GameTest
    {
        // Each test sees the tutorial offered.
        public TutorialTests()
        {
            // One second of frames lets the intro prompt appear before any test runs.
            GameScene.Load();
            GameScene.Run(1f);
        }

        private static TutorialManager Tutorial => Manager<TutorialManager>.Instance;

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
            Assert.Equal(0, Profile.VCAmount);
            // The nitro bought in the tutorial ends up in storage slot 0.
            Assert.Equal("NITRO_001", Garage.BoostStorage.GetBoost(0).ID);

            ToTheRace();
            // In the race the tutorial removes the input blockade and switches hardware buttons
            // on, so Escape can open the pause menu.
            Assert.False(Manager<GuiManager>.Instance.IsBlockadeEnabled);
            Assert.True(Menus.UseHardwareButtons);
            Escape();
            // the retired player levels up, so the game over menu opens an XP reward box
            Derby.CompletionXP = new[] { 100, 100, 100, 100 };
            Step("Retire", typeof(EndPositionMenu), "", "Next");
            // After the XP reward box is closed and a second passes, no message box is left, and
            // the rewarded XP has raised the player to level 2.
            Press("Next");
            GameScene.Run(1f);
            Assert.False(MessageBox.Instance.IsActive);
            Assert.Equal(2, Profile.Level);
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

            // A full engine and SDK reset followed by a fresh load reads only saved state. The
            // main menu opens with no prompt, so completing the tutorial was persisted.
            ResetEngineAndSdk();
            GameScene.Load();
            GameScene.Run(1f);
            Assert.IsType<OcMainMenu>(ActiveMenu);
            Assert.False(MessageBox.Instance.IsActive);
        }

        [Fact]
        public void OnlyTheStepsComponentsTakePressesAndTheBoostStepRefundsOwnedBoosts()
        {
            // The two owned armour boosts and the 3 VC set up the refund check at the boost step.
            Garage.BoostStorage.AddBoost(Garage.GetCarBoostByID("ARMOR_001"));
            Garage.BoostStorage.AddBoost(Garage.GetCarBoostByID("ARMOR_001"));
            Profile.VCAmount = 3;

            Press("Yes");
            // Press returns false for a button the tutorial blocks: the garage cannot be entered
            // during the tutorial.
            Assert.False(GameScene.Press("Garage"));
            Press("Start");
            // Escape does not leave the mission select menu while the tutorial is running.
            Escape();
            Assert.IsType<MissionSelectMenu>(ActiveMenu);
            Press("Derby1", "Start", "Next");
            Assert.Equal(0, Garage.BoostStorage.BoostCount);
            // Reaching the boost shop empties storage, and VC rises from 3 to 23.
            Assert.Equal(23, Profile.VCAmount);

            Assert.False(GameScene.Press("Buy#2"));
            Assert.False(GameScene.Press("Start"));
            Press("Buy#1");
            Assert.False(GameScene.Press("Buy#1"));
            // Only the first Buy is accepted, and it takes the nitro's 10 VC (23 → 13). Another
            // Buy, a second boost or Start cannot be pressed.
            Assert.Equal(13, Profile.VCAmount);
        }

        [Fact]
        public void QuittingFromThePauseMenuAsksAndYesEndsTheTutorialOnTheMainMenu()
        {
            Press("Yes", "Start", "Derby1", "Start", "Next", "Buy#1");
            ToTheRace();
            Escape();
            Press("Quit");
            // Quit asks for confirmation first. "No" keeps the pause menu open and the tutorial
            // running.
            Assert.True(MessageBox.Instance.IsActive);
            Press("No");
            Assert.IsType<OcPauseMenu>(ActiveMenu);
            Assert.True(Tutorial.IsTutorialActive);

            Press("Quit", "Yes");
            Assert.IsType<OcMainMenu>(ActiveMenu);
            Assert.Null(Manager<GameModeManager>.Instance.GameMode);
            Assert.False(Tutorial.IsTutorialActive);
            // not completed: offered again
            Assert.True(Tutorial.IsIntroPromptActive);
        }

        /// <summary>
        /// Presses it, then checks the top menu, the tooltip's start and the names that take a press.
        /// </summary>
        private static void Step(string press, Type menu, string toolTip, params string[] pressable)
        {
            Press(press);
            Assert.IsType(menu, ActiveMenu);
            Assert.StartsWith(toolTip, Tutorial.ToolTipText);
            if (pressable.Length > 0)
                Assert.Equal(pressable, Object.FindObjectsOfType<GuiComponent>().Where(Manager<GuiManager>.Instance.IsInteractable).Select(c => c.name));
        }

        private static void ToTheRace()
        {
            Press("Start");
            // 3.5 seconds covers the race start, after which the race is in progress.
            GameScene.Run(3.5f);
        }
    }
}
