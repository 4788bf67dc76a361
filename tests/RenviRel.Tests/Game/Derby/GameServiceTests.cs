/*
 * Checks how GameServiceManager chooses a game service and maps local leaderboard IDs to remote
 * ones. ApplyingService reports that it fits the current platform, so the manager has a service to
 * choose. ReplaceManager rebuilds the manager with extra ApplyingServices and one ENDLESS
 * leaderboard. The tests read the messages the Social calls log through Logged.
 */
using System.Linq;
using RenviRel.Social;
using RenviRel.Social.Services;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;

namespace RenviRel.Tests.Game.Derby
{
    // A game service that applies here; its sign-in is the stand-in's.
    public class ApplyingService : GameCenterGameService
    {
        /// <summary>
        /// The platform check is overridden so this service counts as applying wherever the tests
        /// run.
        /// </summary>
        public override bool AppliesToCurrentPlatform() => true;
    }

    public class GameServiceTests : DerbyScene
    {
        // A new GameServiceManager in the kept Core: the scene's services, ApplyingServices, leaderboard ENDLESS.
        internal static GameService ReplaceManager(int services = 1)
        {
            var old = Manager<GameServiceManager>.Instance;
            // The new object stays inactive while its fields are set, so the services and
            // leaderboards are in place before it wakes.
            var go = new GameObject("GameServiceManager");
            go.SetActive(false);
            go.transform.parent = old.transform.parent;
            var manager = go.AddComponent<GameServiceManager>();
            // The scene's own services come first in the list. After them come Service1 to
            // ServiceN, where Enumerable.Range(1, services) yields 1 for the default.
            manager.GameServices = old.GameServices.Concat(Enumerable.Range(1, services).Select(i => (GameService)Host.CreatePrefab("Service" + i).AddComponent<ApplyingService>())).ToList();
            var board = new GameObject().AddComponent<Leaderboard>();
            board.LocalID = "ENDLESS";
            board.GooglePlayRemoteID = "gp";
            board.GameCircleRemoteID = "gc";
            manager.Leaderboards = new[] { board };
            // Unity's Destroy takes effect at the end of the frame. The 0.1 s run lets the old
            // manager go before the new one is activated and takes the Manager instance.
            Object.Destroy(old.gameObject);
            GameScene.Run(0.1f);
            go.SetActive(true);
            return manager.GameService;
        }

        [Fact]
        public void NoServiceAppliesAndTheMenuWarns()
        {
            // None of the scene's own services applies. Start logs that, the manager has no
            // service and the button only logs a warning.
            Assert.Contains("Unable to find a GameService", Logged(Start));
            Assert.Null(Manager<GameServiceManager>.Instance.GameService);
            Assert.Contains("No GameService available", Logged(() => Press("GameService")));
        }

        [Fact]
        public void TheFirstThatAppliesServesByIDThroughSignIn()
        {
            Start();
            GameService service = null;
            // Two applying services log a warning, and the manager takes the first one, Service1's
            // clone.
            Assert.Contains("More than one GameService", Logged(() => service = ReplaceManager(2)));
            Assert.Equal("Service1(Clone)", service.name);
            var board = service.GameServiceManager.GetLeaderboard("ENDLESS");
            // An unknown local ID gives no leaderboard, and submitting to it logs nothing.
            Assert.Null(service.GameServiceManager.GetLeaderboard("OTHER"));

            // By ID on Google Play; the Safe calls ask to sign in, which the stand-in refuses.
            Assert.Contains("Social.ReportScore 1500 to gp: not signed in", Logged(() => service.SubmitScore(1500, "ENDLESS")));
            Assert.Contains("Social.ShowLeaderboardUI", Logged(() => service.ShowLeaderboard("ENDLESS")));
            Assert.Equal("", Logged(() => service.SubmitScore(1500, "OTHER")));
            bool? shown = null;
            // The Safe call tries to sign in first. Sign-in is refused, so the callback gets
            // false.
            Assert.Equal("[Log] Social: sign-in refused (stand-in)\n", Logged(() => service.SafeShowLeaderboard("ENDLESS", ok => shown = ok)));
            Assert.False(shown);
            // The plural form also reports false, which sets shown to true here.
            service.SafeShowLeaderboards(ok => shown = !ok);
            Assert.True(shown);

            var sparrow = Sparrow.GetInstance();
            // The remote ID depends on Sparrow's Android store. Amazon gives the "gc" ID, and
            // SamsungAppstore has none, so it gives "UNKNOWN_LEADERBOARD".
            sparrow.androidStore = Sparrow.AndroidStore.Amazon;
            Assert.Equal("gc", board.GetRemoteID());
            sparrow.androidStore = Sparrow.AndroidStore.SamsungAppstore;
            Assert.Equal("UNKNOWN_LEADERBOARD", board.GetRemoteID());
        }
    }
}
