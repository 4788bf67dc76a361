/*
 * Tests in-app purchases through the shop menu against a store stub that can be told to complete
 * or cancel the next purchase. They check the listed store prices, what a completed purchase adds
 * to the profile and the message shown, and that input is locked during the purchase and handed
 * back afterwards. UserControl counts as control only if the GUI manager is enabled and the Back
 * button's collider is on.
 */
using System.Linq;
using RenviRel.Ads;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;

namespace RenviRel.Tests.Game.Shop
{
    public class InAppProductTests : GameTest
    {
        static bool UserControl => Manager<GuiManager>.Instance.enabled && GameScene.Find("Back").GetComponent<Collider>().enabled;

        [Fact]
        public void TheShopListsTheStoreProductsAndAPaidVCPackArrivesThroughSparrow()
        {
            bool? controlWhileBuying = null;
            // This handler runs when the purchase completes and records whether input was open at
            // that moment. The test expects false, meaning input is locked.
            Unibiller.onPurchaseComplete += item => controlWhileBuying = UserControl;

            Start();
            Press("Shop");
            // Both product buttons show the store's price for their product ID in a child text
            // mesh.
            Assert.Equal(new[] { "$0.99", "$0.99" }, new[] { "com.renvirel.vc100", "com.renvirel.removeads" }.Select(id => GameScene.Find(id).GetComponentInChildren<TextMesh>().text));

            Unibiller.CompleteNextPurchase();
            Press("com.renvirel.vc100");

            Assert.False(controlWhileBuying);
            Assert.True(UserControl);
            // The 100-VC pack adds exactly 100 VC and no dollars.
            Assert.Equal((100, 0), (Profile.VCAmount, Profile.Dollars));
            Assert.StartsWith("Purchase completed!", Message);
            Assert.Contains("Added 100 ", Message);
        }

        [Fact]
        public void RemoveAdsAddsItsDollarsRemovesAdsForGoodAndSaysSo()
        {
            Start();
            Press("Shop");

            Unibiller.CompleteNextPurchase();
            Press("com.renvirel.removeads");

            // Remove-ads also gives 5000 dollars. Its message ends with the removed-ads line after
            // the dollar amount.
            Assert.Equal((0, 5000), (Profile.VCAmount, Profile.Dollars));
            Assert.Contains("Added 5000 ", Message);
            Assert.EndsWith("+Removed ads!", Message);
            // After a restart, the dollars and the removed-ads flag are loaded from saved data,
            // and ads are reported as not enabled.
            Restart();
            Assert.Equal(5000, Profile.Dollars);
            Assert.True(Manager<AdManager>.Instance.AdsRemoved);
            Assert.False(Manager<AdManager>.Instance.AdsEnabled);
        }

        [Theory]
        [InlineData(false, "Purchase failed.")]
        [InlineData(true, "Purchase cancelled.")]
        public void AnUnpaidPurchaseSaysWhyAndGivesControlBack(bool cancel, string message)
        {
            Start();
            Press("Shop");

            // If neither complete nor cancel is set up, the stub fails the purchase, which gives
            // the "Purchase failed." case.
            if (cancel)
                Unibiller.CancelNextPurchase();
            Press("com.renvirel.vc100");

            Assert.Equal(message, Message);
            Press("Close");
            Assert.True(UserControl);
            Assert.Equal(0, Profile.VCAmount);
        }
    }
}
