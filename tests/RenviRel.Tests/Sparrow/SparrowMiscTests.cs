/*
 * Small checks on scene components. SfTrackEvent sends a "Design:"-prefixed event on its first
 * frame unless manual tracking is set. A second Sparrow destroys itself so the first stays the
 * instance. SfVirtualGood reads its quantity from a PlayerPrefs key built from its object's name,
 * and SfDebugState removes itself after a frame.
 */
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowMiscTests : SparrowScene
    {
        [Fact]
        public void ATrackEventTracksOnStartUnlessManual()
        {
            Sparrow sparrow = BuildSparrow(Sparrow.AndroidStore.None);
            Child(sparrow.gameObject, "menu").AddComponent<SfTrackEvent>().eventName = "menu-open";
            SfTrackEvent manual = Child(sparrow.gameObject, "shop").AddComponent<SfTrackEvent>();
            manual.eventName = "shop-open";
            // manuelTrack is the component's own field name; with it set, "shop-open" must not be
            // sent.
            manual.manuelTrack = true;

            Host.RunFrame();

            // A single entry shows the manual event stayed silent while the automatic one fired.
            Assert.Equal(new[] { "Design:menu-open" }, GA_Wrapper.Events);
        }

        [Fact]
        public void ALaterSparrowGivesWayToTheFirst()
        {
            Sparrow first = BuildSparrow(Sparrow.AndroidStore.None), later = BuildSparrow(Sparrow.AndroidStore.None);

            Host.RunFrame();

            Assert.Same(first, Sparrow.GetInstance());
            // The later Sparrow's object was destroyed; a destroyed Unity object compares equal to
            // null.
            Assert.True(later == null);
        }

        [Fact]
        public void AVirtualGoodReadsItsStoredQuantity()
        {
            // The key is the prefix followed by the object name, so the "Gem" object below reads
            // 3.
            PlayerPrefs.SetInt("sf.vgq.Gem", 3);

            Assert.Equal(3, new GameObject("Gem").AddComponent<SfVirtualGood>().GetQuantity());
        }

        [Fact]
        public void TheDebugStateRemovesItself()
        {
            SfDebugState debug = new GameObject("debug").AddComponent<SfDebugState>();

            Host.RunFrame();

            Assert.True(debug == null);
        }
    }
}
