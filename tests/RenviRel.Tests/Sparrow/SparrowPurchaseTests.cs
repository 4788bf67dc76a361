/*
 * Tests the purchase flow through the fake Unibiller. The constructor builds a Sparrow with a
 * consumable currency item worth 100 coins and a plain item, and records every completed,
 * cancelled or failed event in order. The outcome of the next purchase is set with
 * CompleteNextPurchase or CancelNextPurchase before InitiatePurchase, and with nothing queued the
 * purchase fails. A purchase made before start-up finishes fails at once, and each purchase's
 * store ID is chosen on its first frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowPurchaseTests : SparrowScene
    {
        readonly List<string> ended = new List<string>();
        readonly Sparrow sparrow;

        public SparrowPurchaseTests()
        {
            sparrow = BuildSparrow(Sparrow.AndroidStore.None);
            SfPurchase coins = AddPurchase(sparrow, "coins100", consumable: true);
            // Only a completed purchase of this item credits coins: _isCurrency with _amount 100
            // gives a balance of 100.
            coins._isCurrency = true;
            coins._amount = 100;
            coins._googlePlay = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "gp.coins100" };
            AddPurchase(sparrow, "noads");
            sparrow.onPurchaseComplete += id => ended.Add("complete " + id);
            sparrow.onPurchaseCancelled += id => ended.Add("cancelled " + id);
            sparrow.onPurchaseFailed += id => ended.Add("failed " + id);
        }

        [Fact]
        public void ACompletedCurrencyPurchaseCreditsItsCoins()
        {
            StartScene();

            Unibiller.CompleteNextPurchase();
            sparrow.InitiatePurchase("coins100", false);

            Assert.Equal(new[] { "complete coins100" }, ended);
            Assert.Equal(100, SfpAPI.GetCoins());
        }

        [Fact]
        public void EachPurchaseEndsInOneEvent()
        {
            StartScene();

            sparrow.InitiatePurchase("coins100", false);
            Unibiller.CancelNextPurchase();
            sparrow.InitiatePurchase("noads", false);
            // Each queued outcome covers only one purchase: the cancel queued earlier did not
            // carry over, so this completion is queued separately.
            Unibiller.CompleteNextPurchase();
            sparrow.InitiatePurchase("noads", false);

            Assert.Equal(new[] { "failed coins100", "cancelled noads", "complete noads" }, ended);
            Assert.Equal(0, SfpAPI.GetCoins());
        }

        [Fact]
        public void APurchaseBeforeTheBillerIsBuiltFailsAtOnce()
        {
            // One frame runs Start but not the start-up a frame later, so no biller exists yet and
            // the purchase fails immediately.
            Host.RunFrame();

            sparrow.InitiatePurchase("noads", false);

            Assert.Equal(new[] { "failed noads" }, ended);
        }

        [Fact]
        public void PriceAndTitleComeFromTheInventory()
        {
            StartScene();

            // The price and title are read from the inventory built at start; an unknown ID throws
            // rather than returning a value.
            Assert.Equal("$1", sparrow.GetPurchasePrice("coins100"));
            Assert.Equal("noads", sparrow.GetPurchaseTitle("noads"));
            Assert.ThrowsAny<System.Exception>(() => sparrow.GetPurchasePrice("unknown"));
        }

        [Theory]
        [InlineData(Sparrow.AndroidStore.GooglePlay, "gp.coins100")]
        [InlineData(Sparrow.AndroidStore.Amazon, "amz.coins100")]
        [InlineData(Sparrow.AndroidStore.SamsungAppstore, "sam.coins100")]
        [InlineData(Sparrow.AndroidStore.NokiaStore, "coins100")]
        public void APurchaseTakesItsStoresIdOnStart(Sparrow.AndroidStore store, string id)
        {
            // The NokiaStore case expects plain "coins100" even with a Nokia override set; the
            // biller test shows Nokia IDs are mapped through OpenIAB instead.
            SfPurchase coins = sparrow.transform.Find("coins100").GetComponent<SfPurchase>();
            coins._amazonAppStore = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "amz.coins100" };
            coins._samsungAppStore = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "sam.coins100" };
            coins._nokiaAppStore = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "nokia.coins100" };
            // The store is changed after building but before any frame runs, because the ID is
            // picked on Start.
            sparrow.androidStore = store;

            Host.RunFrame();

            Assert.Equal(id, coins._id);
        }
    }
}
