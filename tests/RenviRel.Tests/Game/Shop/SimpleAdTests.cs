/*
 * Checks SimpleAd's rules using a subclass that replaces the ad SDK with counters and flags. The
 * test runs on a fresh host that simulated seconds can be advanced on. Showing triggers a cache
 * request when nothing is cached, only one request runs at a time, a cached ad shows only after
 * its interval has passed, and an ad whose provider is not ready is neither cached nor shown.
 */
using System.IO;
using RenviRel.Ads;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.Game.Shop
{
    public class SimpleAdTests
    {
        /// <summary>
        /// Plays the ad provider: it counts cache requests and shows, and holds one cached ad until shown.
        /// </summary>
        class Ad : SimpleAd
        {
            /// <summary>
            /// Ready stands for provider readiness and Cached for the SDK holding an ad. Showing an
            /// ad uses up the cached one.
            /// </summary>
            public bool Ready = true, Cached;
            public int CacheRequests, Shows;

            public Ad() : base("free_boost") { }

            public override bool IsProviderReady() => Ready;
            protected override bool SDK_IsAdCached() => Cached;
            protected override void SDK_CacheAd() => CacheRequests++;

            protected override void SDK_ShowAd()
            {
                Shows++;
                Cached = false;
            }

            /// <summary>
            /// Sets the cached state and then reports the end of caching to the base class, as an
            /// SDK callback would.
            /// </summary>
            public void FinishCaching(bool available)
            {
                Cached = available;
                OnCachedFinished(available);
            }
        }

        /// <summary>
        /// Each test starts with a reset host in a new temporary directory, so no saved ad state
        /// carries over.
        /// </summary>
        public SimpleAdTests() => Host.Reset(Directory.CreateTempSubdirectory("ad").FullName);

        [Fact]
        public void AnAdCachesOneRequestAtATimeShowsWhenCachedAndItsIntervalHasPassedAndWaitsForItsProvider()
        {
            var ad = new Ad { Interval = 30f };
            ad.Show();
            // Nothing is cached, so Show makes the first cache request and marks caching in
            // progress instead of showing.
            Assert.Equal((1, true, 0), (ad.CacheRequests, ad.IsCaching, ad.Shows));
            ad.FinishCaching(false);
            ad.Show();
            Assert.Equal((2, 0), (ad.CacheRequests, ad.Shows));

            ad.FinishCaching(true);
            // The cached ad is shown without a new request, so the cache requests stay at 2.
            ad.Show();
            Assert.Equal((1, 2), (ad.Shows, ad.CacheRequests));
            // Nothing is cached after the show, so this Show only makes a third cache request.
            // Once it completes, the interval still blocks the next show: 30 − 10 = 20 seconds are
            // left.
            ad.Show();
            ad.FinishCaching(true);
            Host.RunSeconds(10f);
            ad.Show();
            Assert.Equal((1, 3, 20f), (ad.Shows, ad.CacheRequests, Mathf.Round(ad.GetTimeTillAvailable())));
            Host.RunSeconds(20.1f);
            Assert.True(ad.IsReady());
            ad.Show();
            Assert.Equal(2, ad.Shows);

            // A cached ad behind a provider that is not ready counts as not cached and is not
            // shown.
            ad.Cached = true;
            ad.Ready = false;
            ad.Show();
            Assert.Equal((false, 2), (ad.IsCached(), ad.Shows));
        }
    }
}
