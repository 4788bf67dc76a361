/*
 * Plays derby rounds through the game's menus and checks how they end: rankings, game-over causes,
 * rewards and profile totals, what the pause menu does to time scale and audio volume, and the
 * end-of-round menus and analytics events. Every test starts a fresh scene with StartDerby or
 * Start. Simulated time moves forward only through GameScene.Run and each Press, so the timed
 * menus depend on the seconds run between the assertions. The tests end a car by breaking its
 * VehicleDamage, or end a wheel by setting its VehiclePart health to zero with Break, and never
 * drive.
 */
using System.Linq;
using GameAnalyticsSDK.Wrapper;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus;
using UnityEngine;
using Xunit;
using ZalvaTor.Audio;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.Mission;

namespace RenviRel.Tests.Game.Derby
{
    public class DerbyTests : DerbyScene
    {
        [Fact]
        public void AMissionSpawnsCountsDownAndIsWonByOutlastingTheOthers()
        {
            StartDerby();
            // The player's car is first in SpawnedCars, at spawn point 0 with ID TRUCK_001.
            // Indices 1 to 3 are the three opponents.
            var cars = Derby.SpawnedCars;
            Assert.Equal(4, cars.Count);
            Assert.Equal(("TRUCK_001", Derby.SpawnPoints[0].position), (Derby.PlayerCar.ID, cars[0].transform.position));
            Assert.False(Derby.IsCountdownFinished);
            // The countdown flag turns true after 3 s of run time.
            GameScene.Run(3f);
            Assert.True(Derby.IsCountdownFinished);

            // Opponents are broken in the order 2, 1, 3. The round goes on after two because one
            // opponent is still left. Cars that go out earlier rank lower: car 2 ends 4th, car 1
            // ends 3rd, car 3 ends 2nd and the player is 1st, which gives {1, 3, 4, 2}.
            cars[2].VehicleDamage.Break();
            cars[1].VehicleDamage.Break();
            Assert.False(Derby.HasFinished);
            cars[3].VehicleDamage.Break();
            Assert.Equal(new[] { 1, 3, 4, 2 }, cars.Select(Derby.FindPositionInRankings));
            // Winning by outlasting the others sets no game-over cause.
            Assert.Equal(GameOverCause.None, Derby.GameOverCause);
            var r = Derby.Rewards;
            // The profile's 1300 dollars equal 300 crash money plus 1000 completion money. The 100
            // XP brings level 2 with its 10-VC reward.
            Assert.Equal((300, 1000, 100, true, 2, 10), (r.CrashMoney, r.CompletionMoney, r.XPGained, r.ReceivedLevelUpReward, r.RewardLevel, r.VCGained));
            Assert.Equal((1300, 2, 10), (Profile.Dollars, Profile.Level, Profile.VCAmount));
            Assert.Equal("Derby1", MissionManager.CompletedMission.ID);
            Assert.IsType<EndPositionMenu>(ActiveMenu);
        }

        [Fact]
        public void LosingBothRearWheelsEndsItWithThatCauseFor3s()
        {
            StartDerby();
            var wheels = Derby.PlayerCar.WheelData;
            // Wheels 5 and 0 are broken and the round continues. Breaking wheel 4 as well ends it
            // with the rear-wheels cause, so 4 and 5 are the pair this cause counts.
            Break(wheels[5].Collider);
            Break(wheels[0].Collider);
            Assert.False(Derby.HasFinished);
            Break(wheels[4].Collider);

            // A loss puts the player 4th, last of the four.
            Assert.Equal((GameOverCause.PlayerRearWheelsGone, 4), (Derby.GameOverCause, Derby.FindPositionInRankings(Derby.PlayerCar)));
            var menu = Assert.IsType<GameOverCauseMenu>(ActiveMenu);
            Assert.True(menu.CauseRearWheelsGone.gameObject.activeSelf);
            // The cause menu stays for 3 s. It is still active after 2.9 s and has been replaced
            // by EndPositionMenu after 3.1 s.
            GameScene.Run(2.9f);
            Assert.Same(menu, ActiveMenu);
            GameScene.Run(0.2f);
            Assert.IsType<EndPositionMenu>(ActiveMenu);
        }
    }

    public class PauseMenuTests : DerbyScene
    {
        [Fact]
        public void ItPausesAndMutesResumeRestoresRetireWrecks()
        {
            StartDerby();
            // The countdown is run out first. The Retire button shows only after it, and the
            // restart test checks that it is hidden during the countdown.
            GameScene.Run(3f);
            Escape();
            Assert.True(Assert.IsType<OcPauseMenu>(ActiveMenu).buttonRetire.gameObject.activeSelf);
            // Pausing sets time scale and listener volume to 0, and Resume sets both back to 1.
            Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
            Press("Resume");
            Assert.Null(ActiveMenu);
            Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));

            Escape();
            // Retiring counts as PlayerWrecked and goes straight to the end-position menu.
            Press("Retire");
            Assert.Equal(GameOverCause.PlayerWrecked, Derby.GameOverCause);
            Assert.IsType<EndPositionMenu>(ActiveMenu);
        }

        [Fact]
        public void RestartReplaysAndInItsCountdownNoRetireThenQuitLeavesSoundOffMuted()
        {
            StartDerby();
            // The first game mode is kept so the test can show that Restart makes a new one.
            var first = Derby;
            Escape();
            Press("Restart");
            Assert.NotSame(first, Derby);
            Assert.Equal(1f, Time.timeScale);
            // Sound is switched off in AudioManager, so quitting gives back the time scale of 1
            // but leaves the volume at 0.
            Manager<AudioManager>.Instance.SoundEnabled = false;
            Escape();
            // No time has run since the restart, so the pause falls inside the new countdown and
            // Retire is hidden.
            Assert.False(((OcPauseMenu)ActiveMenu).buttonRetire.gameObject.activeSelf);
            Press("Quit");
            Assert.Equal(("MainMenu", 1f, 0f), (Application.loadedLevelName, Time.timeScale, AudioListener.volume));
            Assert.IsType<OcMainMenu>(ActiveMenu);
        }

        [Fact]
        public void QuitDuringTheTutorialAsksFirst()
        {
            GameScene.Load();
            GameScene.Run(1f);
            Press("Yes", "Start", "Derby1", "Start", "Next", "Buy#1", "Start");
            GameScene.Run(3f);
            Escape();
            Press("Quit");
            // Quitting during the tutorial opens a message box first, and only Yes goes on to the
            // main menu.
            Assert.StartsWith("Do you want to quit", Message);
            Press("Yes");
            Assert.IsType<OcMainMenu>(ActiveMenu);
        }

        [Fact]
        public void TheSliderSetsSteeringOneToTenSavedOnRelease()
        {
            Start();
            // The pause menu is activated directly, without a derby, so its slider can be reached.
            var slider = ((OcPauseMenu)Menus.ActivateMenu(Menus.PauseMenu)).SensitivitySlider;
            Assert.Equal(5f, slider.Value);
            // A press 100 units to the right moves the slider from its default of 5 to its top of
            // 10. The profile changes at once, but PlayerPrefs gets the value only on release.
            slider.OnPressDown(Vector3.right * 100f);
            Assert.Equal(10f, Profile.SteerSensitivity);
            Assert.False(PlayerPrefs.HasKey("PROFILE_STEERSENSITIVITY"));
            slider.OnPressUp(Vector3.zero, true);
            Assert.Equal(10f, PlayerPrefs.GetFloat("PROFILE_STEERSENSITIVITY"));
        }
    }

    public class EndMenuTests : DerbyScene
    {
        [Fact]
        public void AWinGivesStarsResultsRewardAndHomeHidesTheBar()
        {
            StartDerby();
            // The menu is fetched before the win so its fields can still be checked after it hands
            // over to the results menu.
            var end = Menu<EndPositionMenu>();
            foreach (var car in Derby.SpawnedCars.Skip(1))
                car.VehicleDamage.Break();
            Press("Next");
            // First place shows three star segments and the first end-position sprite.
            Assert.Equal(3, end.StarsBar.Segments);
            Assert.Same(end.EndPositionSprites[0], end.SpriteEndPosition.sprite);
            // GA_Wrapper.Events records one design event and one progression event that names map
            // and mission.
            Assert.Equal(new[] { "Design:complete-Derby1", "Progression:Complete:Career:Map1:Derby1" }, GA_Wrapper.Events);

            var results = Assert.IsType<GeneralGameOverMenu>(ActiveMenu);
            Assert.Equal(("1300", "100"), (results.TextMoney.text, results.TextXP.text));
            Assert.Equal("You reached level 2!\n+10 diamonds\nNext reward at level 5.", Message);
            // The profile bar whose title matches the results menu's sprite is picked, so the test
            // can check after Home that it is hidden.
            var bar = Object.FindObjectsOfType<PlayerProfileBar>().Single(b => b.Title.sprite == results.PlayerProfileBarSprite);
            GameScene.Run(1f);
            Press("Close", "Home");
            Assert.IsType<OcMainMenu>(ActiveMenu);
            Assert.False(bar.gameObject.activeInHierarchy);
            Assert.Null(GameScene.Find("BuyCurrency"));
        }

        [Fact]
        public void ALossFailsRestartReplaysAndNoSpriteSkipsTheMenu()
        {
            StartDerby();
            Derby.PlayerCar.VehicleDamage.Break();
            var end = Assert.IsType<EndPositionMenu>(ActiveMenu);
            // A loss hides the stars and shows the disqualification sprite.
            Assert.Equal((false, true), (end.StarsRoot.gameObject.activeSelf, end.SpriteDisqualificationPosition.gameObject.activeSelf));
            Assert.Equal(new[] { "Design:fail-Derby1", "Progression:Fail:Career:Map1:Derby1" }, GA_Wrapper.Events);
            Press("Next");
            GameScene.Run(1f);
            Press("Restart");
            Assert.False(Derby.HasFinished);

            // With an end-position sprite array of nulls, the next loss skips EndPositionMenu and
            // opens the results menu directly.
            end.EndPositionSprites = new Sprite[3];
            Derby.PlayerCar.VehicleDamage.Break();
            Assert.IsType<GeneralGameOverMenu>(ActiveMenu);
            GameScene.Run(1f);
            Press("Next");
            // Next on the results menu after a loss leads back to mission selection.
            Assert.IsType<MissionSelectMenu>(ActiveMenu);
        }
    }
}
