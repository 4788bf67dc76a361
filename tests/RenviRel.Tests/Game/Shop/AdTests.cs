/*
 * Tests the ad manager against a fake ad network registered as the "super" integration before the
 * game starts. They check which ads exist under the manager's "Ads" child and what the network is
 * asked to show or cache. They also check how long a game-over ad keeps the GUI and menus switched
 * off, and when cooldowns are stamped onto placement providers. The Gui helper folds three enable
 * flags into one word, so a half-restored interface reads as "partly" rather than passing.
 */
using System.Linq;
using RenviRel.Ads;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Tests.Game.Shop
{
    public class AdTests : GameTest
    {
        /// <summary>
        /// The fake network records shown placement names and counts cache requests. Its HasAd flag
        /// decides whether it has an ad ready to show.
        /// </summary>
        readonly AdNetwork network = new AdNetwork();

        static AdManager Ads => Manager<AdManager>.Instance;

        /// <summary>
        /// "hidden" when the GUI and the menus are all off, "shown" when all on.
        /// </summary>
        static string Gui()
        {
            var gui = Manager<GuiManager>.Instance;
            var on = new[] { gui.enabled, gui.IsGuiEnabled, Manager<MenuManager>.Instance.enabled };
            // Returns "shown" only if all three flags are on and "hidden" only if all are off. Any
            // mix gives "partly".
            return on.All(x => x) ? "shown" : on.Any(x => x) ? "partly" : "hidden";
        }

        [Fact]
        public void TheAdsLiveUnderAdsAndShowAtGameOverAndFromTheMainMenu()
        {
            // The integration has to be registered before Start so that the manager's placements
            // resolve to the fake network.
            SfLibAdPlacementManager.addAdIntegration("super", network);
            Start();
            Assert.Equal(new[] { Ads.adInstGameOver, Ads.adInstMoreGames }, Ads.transform.Find("Ads").GetComponentsInChildren<SfAd>());

            // The GUI hides as soon as the ad is shown. After 0.6 seconds, past the default
            // 0.5-second hide, it is back.
            Ads.ShowGameOverAd();
            Assert.Equal("hidden", Gui());
            GameScene.Run(0.6f);
            // Removing ads does not stop the more-games ad: it is still shown when the MoreGames
            // button is pressed.
            Ads.AdsRemoved = true;
            Press("MoreGames");

            Assert.Equal(new[] { "gameover", "moregames" }, network.Shown);
            Assert.Equal("shown", Gui());
        }

        [Theory]
        [InlineData(null, 0.5f)]
        [InlineData("2", 2f)]
        [InlineData("0", 0f)]
        public void AGameOverAdHidesTheGuiForTheStoredTime(string stored, float seconds)
        {
            // With no stored value the hide lasts the default 0.5 s. "2" makes it 2 s and "0"
            // skips hiding.
            if (stored != null)
                PlayerPrefs.SetString("sf_uihidetime", stored);
            SfLibAdPlacementManager.addAdIntegration("super", network);
            Start();

            Ads.ShowGameOverAd();
            // Checks 0.05 s before the hide should end, then 0.05 s after it. In the "0" case the
            // first run is given −0.05 s and the GUI must already be shown.
            GameScene.Run(seconds - 0.05f);
            Assert.Equal(seconds > 0 ? "hidden" : "shown", Gui());
            GameScene.Run(0.1f);
            Assert.Equal("shown", Gui());
            Assert.Equal(new[] { "gameover" }, network.Shown);
        }

        [Fact]
        public void AGameOverAdNeedsAdsOnIsCachedWhenItCannotShowAndAGuiLeftHiddenComesBack()
        {
            network.HasAd = false;
            SfLibAdPlacementManager.addAdIntegration("super", network);
            Start();
            var requests = network.CacheRequests;

            // Neither removed ads nor ads disabled for the platform lead to hiding or caching: the
            // GUI stays shown and the cache request count does not change.
            Ads.AdsRemoved = true;
            Ads.ShowGameOverAd();
            Ads.AdsRemoved = false;
            Ads.AdsEnabledForPlatform = false;
            Ads.ShowGameOverAd();
            Assert.Equal(("shown", requests), (Gui(), network.CacheRequests));

            Ads.AdsEnabledForPlatform = true;
            // With both switches on and no ad available, the GUI is still hidden, one cache
            // request is made and nothing is shown.
            Ads.ShowGameOverAd();
            Assert.Equal(("hidden", requests + 1), (Gui(), network.CacheRequests));
            Assert.Empty(network.Shown);

            // The hiding coroutine stops short: the watchdog takes over a second after the GUI was due back.
            Ads.StopAllCoroutines();
            // With the default 0.5-second hide, the watchdog fires at 1.5 s. At 1.4 s the GUI is
            // still hidden and at 1.6 s it is back.
            GameScene.Run(1.4f);
            Assert.Equal("hidden", Gui());
            GameScene.Run(0.2f);
            Assert.Equal("shown", Gui());
        }

        [Fact]
        public void AdCooldownsStartOnEveryProviderOfThePlacement()
        {
            Start();
            // This placement is added after Start with two providers. Three seconds later, the
            // timestamp taken from the startup clock is clearly non-zero.
            SfLibAdPlacementManager.addAdPlacement("gameover=super?cd=60,other?cd=60");
            GameScene.Run(3f);

            Ads.StartAdCooldowns();

            // Every gameover provider gets the whole-second real time as its last impression. The
            // moregames provider stays at 0, so only this placement was stamped.
            Assert.All(SfLibAdPlacementManager.getAdPlacement("gameover").GetAdProviders(), p => Assert.Equal((long)Time.realtimeSinceStartup, p._last_impression_time));
            Assert.Equal(0, SfLibAdPlacementManager.getAdPlacement("moregames").GetAdProviders()[0]._last_impression_time);
        }
    }
}
