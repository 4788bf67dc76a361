/*
 * Tests the Sparrow ad layer against a fake network registered as the "Test" integration. It
 * covers how placement strings are parsed into providers with parameters, which provider serves a
 * placement, cooldowns, and quitting with a more-games ad. It also covers the Supersonic
 * integration: failed caches before init, during a load and after a 20-second timeout, and muting
 * while an ad is shown. Every cache result is recorded as "placement cached" or "placement not
 * cached" through the static onCacheResult event subscribed in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowAdTests : SparrowScene
    {
        readonly AdNetwork network = new AdNetwork();
        readonly List<string> cacheResults = new List<string>();

        public SparrowAdTests()
        {
            SfLibAdPlacementManager.addAdIntegration("Test", network);
            // The event is static, so every cache result from any integration in the test is
            // collected here.
            SfLibAdIntegration.onCacheResult += (placement, cached) => cacheResults.Add(placement + (cached ? " cached" : " not cached"));
        }

        /// <summary>
        /// A Supersonic app ID is stored before the build so that the integration initialises. The
        /// helper returns the provider registered under "super".
        /// </summary>
        static SfLibAdIntegration Supersonic()
        {
            PlayerPrefs.SetString("sf_supersonic_appid", "app");
            BuildSparrow(Sparrow.AndroidStore.None);
            StartScene();
            return SfLibAdPlacementManager.getAdIntegrationProvider("super");
        }

        [Fact]
        public void AnAdInitialisesCachesAndShowsThroughItsPlacementsNetwork()
        {
            // The placement names "test" while the integration is registered as "Test", so
            // provider names match case-insensitively. The 60-second cooldown blocks a second
            // show.
            BuildSparrow(Sparrow.AndroidStore.None, "GameOver=test?tp=interstitial&cd=60");
            SfAd ad = new GameObject("AdGameOver").AddComponent<SfAd>();
            ad.placement = "GameOver";
            var inits = new List<SfAd>();
            ad.OnInit += inits.Add;

            StartScene();
            // After one frame, the ad's init event has fired exactly once.
            Host.RunFrame();

            Assert.Equal(new[] { ad }, inits);
            Assert.True(ad.CanShowAd());
            ad.ShowAd();
            Assert.Equal(new[] { "GameOver" }, network.Shown);
            // The show starts the cooldown, so the ad cannot show again right away.
            Assert.False(ad.CanShowAd());
        }

        [Fact]
        public void AnAdThatCannotShowCachesInstead()
        {
            network.HasAd = false;
            BuildSparrow(Sparrow.AndroidStore.None, "gameover=test");
            SfAd ad = new GameObject("AdGameOver").AddComponent<SfAd>();
            ad.placement = "gameover";
            StartScene();
            Host.RunFrame();

            // With no ad available, ShowAd shows nothing, and two "not cached" results for the
            // placement are recorded.
            ad.ShowAd();

            Assert.Empty(network.Shown);
            Assert.Equal(new[] { "gameover not cached", "gameover not cached" }, cacheResults);
        }

        [Fact]
        public void APlacementParsesItsProvidersAndTheirParameters()
        {
            // Unknown parameters such as "x" are ignored and the result is true. The virtual-good
            // ID "Gem" is stored as "gem", and cd=30 becomes a 30-second cooldown.
            Assert.True(SfLibAdPlacementManager.addAdPlacement("GameOver=super?x&tp=MoreApps&rw=optional&vgUid=Gem&vgAmount=5&cd=30,test"));

            List<SfLibAdPlacementProviderData> providers = SfLibAdPlacementManager.getAdPlacement("gameover").GetAdProviders();
            // Providers keep the order they were given in.
            Assert.Equal(new[] { "super", "test" }, providers.ConvertAll(p => p.getProviderName()));
            SfLibAdPlacementProviderData super = providers[0];
            Assert.Equal((SfAd.AdType.MoreApps, SfAd.Rewards.Optional, "gem", 5, 30L), (super.tp, super.rw, super.vgUid, super.vgAmount, super.cooldown));
        }

        [Fact]
        public void TheSameSyntaxAgainIsRefusedAndAChangedOneReplacesThePlacement()
        {
            SfLibAdPlacementManager.addAdPlacement("gameover=test");
            SfLibAdPlacement first = SfLibAdPlacementManager.getAdPlacement("gameover");

            // A placement differing only in letter case counts as the same syntax and is refused,
            // keeping the existing object. Adding cd=5 creates a replacement.
            Assert.False(SfLibAdPlacementManager.addAdPlacement("GameOver=Test"));
            Assert.Same(first, SfLibAdPlacementManager.getAdPlacement("gameover"));
            Assert.True(SfLibAdPlacementManager.addAdPlacement("gameover=test?cd=5"));
            Assert.NotSame(first, SfLibAdPlacementManager.getAdPlacement("gameover"));
        }

        [Fact]
        public void APlacementServesThroughItsFirstRegisteredSupportingProviderOutOfCooldown()
        {
            SfLibAdPlacementManager.addAdIntegration("super", new SfLibAdIntegrationSupersonic());
            // "missing" has no registered integration and the "super" entry is passed over, so the
            // TEST entry, matched in another case, serves through the fake network.
            SfLibAdPlacementManager.addAdPlacement("gameover=missing,super?tp=moreapps,TEST?cd=10");
            SfLibAdPlacement placement = SfLibAdPlacementManager.getAdPlacement("GAMEOVER");

            Assert.Same(network, placement.getCurrentIntegrationProvider());
            placement.GetCurrentProvider().Show("gameover", SfAd.AdType.Interstitial, SfAd.Rewards.None, SfAd.CustomRewards.None);
            // The show starts TEST's 10-second cooldown, which leaves the placement without a
            // provider until the cooldown has passed.
            Assert.Null(placement.getCurrentIntegrationProvider());
            Host.RunSeconds(10);
            Assert.Same(network, placement.getCurrentIntegrationProvider());
        }

        [Fact]
        public void QuitShowsTheMoreGamesAdOnlyWhenAsked()
        {
            Sparrow sparrow = BuildSparrow(Sparrow.AndroidStore.None, "moregames=test");
            StartScene();

            // Quit(false) asks the host to quit without any ad. Quit(true) shows the moregames
            // placement.
            sparrow.Quit(false);
            Assert.True(Host.QuitRequested);
            Assert.Empty(network.Shown);
            sparrow.Quit(true);
            Assert.Equal(new[] { "moregames" }, network.Shown);
        }

        [Fact]
        public void SupersonicFailsACacheBeforeInitOrWhileLoadingAndGivesUpALoadAfter20Seconds()
        {
            // Caching on an integration that has not been initialised fails at once and reports
            // "early not cached".
            new SfLibAdIntegrationSupersonic().cacheAd("early", SfAd.AdType.Interstitial, SfAd.Rewards.None, SfAd.CustomRewards.None, "", 0);
            SfLibAdIntegration super = Supersonic();

            super.cacheAd("first", SfAd.AdType.Interstitial, SfAd.Rewards.None, SfAd.CustomRewards.None, "", 0);
            // A second cache while the first is loading fails at once. The first stays pending
            // through 19 seconds and reports its failure only after 21 seconds.
            super.cacheAd("second", SfAd.AdType.Interstitial, SfAd.Rewards.None, SfAd.CustomRewards.None, "", 0);
            Host.RunSeconds(19);
            Assert.Equal(new[] { "early not cached", "second not cached" }, cacheResults);
            Host.RunSeconds(2);
            Assert.Equal("first not cached", cacheResults[2]);
        }

        [Fact]
        public void SupersonicMutesTheGameUntilItsAdClosesOrFailsToShow()
        {
            SfLibAdIntegration super = Supersonic();
            AudioListener.volume = 0.8f;

            // Showing sets the listener volume to 0. The SupersonicEvents object's close message
            // puts back the 0.8 saved before the show.
            super.showAd("gameover", SfAd.AdType.Interstitial, SfAd.Rewards.None, SfAd.CustomRewards.None, "", 0);
            Assert.Equal(0f, AudioListener.volume);
            GameObject.Find("SupersonicEvents").SendMessage("onInterstitialClose", "");
            Assert.Equal(0.8f, AudioListener.volume);

            super.showAd("gameover", SfAd.AdType.Interstitial, SfAd.Rewards.None, SfAd.CustomRewards.None, "", 0);
            // A failed show also puts the saved volume back.
            GameObject.Find("SupersonicEvents").SendMessage("onInterstitialShowFailed", "No ad");
            Assert.Equal(0.8f, AudioListener.volume);
        }
    }
}
