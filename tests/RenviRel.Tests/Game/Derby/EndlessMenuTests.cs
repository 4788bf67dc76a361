/*
 * Checks three endless-mode menus. The game-over menu is filled with rewards, the wave reached and
 * the high score. The wave-result menu lists score multipliers and adds the bonus to the total
 * over time. The tutorial moves through pages. Menus are driven with Press and time is advanced
 * with GameScene.Run, and the OnClosed callbacks set local flags that the tests then assert on.
 */
using System.Collections.Generic;
using System.Linq;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gameplay.GameModes.Derby.Endless;
using RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.GameModes.Endless;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.Game.Derby
{
    public class EndlessMenuTests : DerbyScene
    {
        [Fact]
        public void FillShowsResultsAndWiresItsButtonsOnceWhenFilledAgain()
        {
            Start();
            Press("Endless", "Next", "Start");
            Derby.PlayerCar.VehicleDamage.Break();
            var menu = Menu<EndlessGameOverMenu>();
            menu.Fill(new DerbyGameMode.PlayerRewards(), 3, 900);
            // The second Fill replaces the first Fill's values, and the texts show only 200, 300,
            // 40, 7 and 1500.
            menu.Fill(new DerbyGameMode.PlayerRewards { CrashMoney = 200, CompletionMoney = 300, XPGained = 40 }, 7, 1500);
            Menus.ActivateMenu(menu, true);
            GameScene.Run(1f);
            Assert.Equal("200 300 40 7 1500", string.Join(" ", new[] { menu.TextRewardCrashMoney, menu.TextRewardWaveMoney, menu.TextRewardXP, menu.TextWaveReached, menu.TextHighscore }.Select(t => t.text)));
            // With no game service the button only logs. After ReplaceManager the press goes on to
            // sign-in, which fails with a message.
            Assert.Contains("Can't show leaderboard", Logged(() => Press("GameService")));
            GameServiceTests.ReplaceManager();
            Press("GameService");
            Assert.Equal("Sign-in failed.", Message);
            Press("Close", "Garage");
            // Garage opens car selection with the endless header shown, and Back returns to this
            // same menu instance.
            Assert.True(Assert.IsType<CarSelectionMenu>(ActiveMenu).HeaderEndless.gameObject.activeSelf);
            Press("Back");
            Assert.Same(menu, ActiveMenu);
            Press("MainMenu");
            Assert.IsType<OcMainMenu>(ActiveMenu);
        }

        [Fact]
        public void TheWaveResultListsMultipliersAndRollsTheBonus()
        {
            Start();
            var menu = Menus.ActivateMenu<EndlessWaveResultMenu>();
            var closed = false;
            menu.OnClosed = () => closed = true;
            // "No damage" passes with a multiplier of 0.1, so it reads x1.10 and gives a bonus of
            // 250 × 0.1 = 25. "Speed" has failed, so it reads FAILED and adds nothing.
            menu.Show(1000, new EndlessWaveResult { Score = 250 }, new List<ScoreMultiplier> { new("No damage", 0.1f, true), new("Speed", 0.5f, false) });
            GameScene.Run(1f);
            var lines = menu.EntriesRoot.GetComponentsInChildren<MultiplierTextEntry>().Select(l => l.TextMultiplier.text + " " + l.TextMultiplication.text);
            Assert.Equal(new[] { "No damage x1.10", "Speed FAILED" }, lines);
            Assert.Equal(("1000", "250", "25"), (menu.TextScore.text, menu.TextWaveScore.text, menu.TextWaveScoreBonus.text));

            Press("Next");
            // Next starts the bonus roll-in. The menu is not closed yet, and after 2 s the total
            // reads 1000 + 25 = 1025, the bonus reads 0 and OnClosed has fired.
            Assert.False(closed);
            GameScene.Run(2f);
            Assert.Equal(("1025", "0", true), (menu.TextScore.text, menu.TextWaveScoreBonus.text, closed));
        }

        [Fact]
        public void TheTutorialPagesAndStartCloses()
        {
            Start();
            var menu = Menu<EndlessTutorialMenu>();
            // The pages are taken in child order under TextsRoot.
            var pages = menu.TextsRoot.Cast<Transform>().Select(page => page.gameObject).ToArray();
            var closed = false;
            menu.OnClosed = () => closed = true;
            // The step, then which pages and which of Back, Next and Start are shown.
            string Shown() => menu.TextCurrentStep.text + string.Concat(pages.Concat(new[] { menu.ButtonBack.gameObject, menu.ButtonNext.gameObject, menu.ButtonStart.gameObject }).Select(g => g.activeSelf ? 1 : 0));

            Menus.ActivateMenu(menu);
            // "1/3" is followed by the page flags 100 and then the Back, Next and Start flags 010,
            // so the first page shows only Next. On page 3 Back and Start are shown, and on page 2
            // Back and Next.
            Assert.Equal("1/3100010", Shown());
            Press("Next", "Next");
            Assert.Equal("3/3001101", Shown());
            Press("Back");
            Assert.Equal("2/3010110", Shown());
            Press("Next", "Start");
            Assert.True(closed);
        }
    }
}
