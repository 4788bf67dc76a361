/*
 * Tests the shop manager's product purchases. It covers charging in a chosen currency, Game
 * Analytics sink events, per-owner purchase records that survive a restart or are undone by owner,
 * and paywalls that keep a bought product unavailable until its installation time has passed.
 * Owners are plain strings such as "CARSLOT1"; a product is purchased or available separately for
 * each owner.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GameAnalyticsSDK.Wrapper;
using RenviRel.Management;
using RenviRel.Shop;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;

namespace RenviRel.Tests.Game.Shop
{
    public class ShopProductTests : GameTest
    {
        static ShopManager Shop => Manager<ShopManager>.Instance;

        /// <summary>
        /// The turbo is the first engine upgrade. Its paywall makes installation take about two
        /// minutes.
        /// </summary>
        static ShopProduct Turbo => Manager<GarageManager>.Instance.CarUpgradeDatabase.Engine[0];

        [Fact]
        public void AnUpgradeBoughtInTheGarageIsPaidInDollarsLoggedAndInstallsBehindItsPaywall()
        {
            PlayerPrefs.SetInt("PROFILE_DOLLARS", 1000);

            Start();
            // 1000 − 800 leaves 200 dollars. The sink event carries currency, amount, category and
            // product ID.
            Press("Garage", "Upgrade", "0_Turbo", "Buy");

            Assert.Equal(200, Profile.Dollars);
            Assert.Contains("Resource:Sink:CASH:800:upgrade:ENGINE_1", GA_Wrapper.Events);
            Assert.True(Shop.IsPurchased(Turbo, "CARSLOT1"));
            // Purchased but not yet available: the paywall is still installing.
            Assert.False(Shop.IsAvailable(Turbo, "CARSLOT1"));
        }

        [Theory]
        [InlineData("TRUCK_002", CurrencyType.Dollars, "CASH:5000:truck")]
        [InlineData("TRUCK_002", CurrencyType.VC, "DIAMONDS:50:truck")]
        [InlineData("TRAILER_002", CurrencyType.Dollars, "CASH:3000:trailer")]
        [InlineData("TRAILER_002", CurrencyType.VC, "DIAMONDS:30:trailer")]
        public void APurchaseTakesThePriceInItsCurrencyOnlyFromAPlayerWhoHasIt(string id, CurrencyType currency, string sink)
        {
            Start();
            var product = Shop.GetProductByID(id);
            var price = product.GetPrice(currency);
            // Both balances sit one below the price, so the refusal below cannot be covered by
            // either currency.
            Profile.Dollars = Profile.VCAmount = price - 1;
            GA_Wrapper.Events.Clear();

            Assert.False(Shop.Purchase(product, "CARSLOT2", currency));
            Assert.Equal((price - 1, price - 1), (Profile.Dollars, Profile.VCAmount));
            Assert.False(Shop.IsPurchased(product, "CARSLOT2"));
            Assert.Empty(GA_Wrapper.Events);

            Profile.Dollars = Profile.VCAmount = price;
            Assert.True(Shop.Purchase(product, "CARSLOT2", currency));
            // Only the chosen currency is taken. For TRUCK_002 in dollars, the saved dollars drop
            // from 5000 to 0 while VC stays 5000.
            Assert.Equal(currency == CurrencyType.Dollars ? (0, price) : (price, 0), (PlayerPrefs.GetInt("PROFILE_DOLLARS"), Profile.VCAmount));
            // For TRUCK_002 in dollars, the single event is
            // "Resource:Sink:CASH:5000:truck:TRUCK_002".
            Assert.Equal("Resource:Sink:" + sink + ":" + id, Assert.Single(GA_Wrapper.Events));
            Assert.True(Shop.IsPurchased(product, "CARSLOT2"));
        }

        [Fact]
        public void PurchasesAreSavedAndLoadAgainUnlessTheirOwnersWereUndone()
        {
            Start();
            // The true argument makes owner A's turbo available at once. B's turbo and C's turbo
            // start installing. None of these calls charge the balances.
            Shop.PurchaseNoCharge(Turbo, "A", true);
            Shop.PurchaseNoCharge(Turbo, "B");
            Shop.PurchaseNoCharge(Turbo, "C");
            Shop.PurchaseNoCharge(Shop.GetProductByID("TRUCK_003"), "C");
            Shop.PurchaseNoCharge(Shop.GetProductByID("TRUCK_003"), "D");
            Assert.Equal((0, 0), (Profile.Dollars, Profile.VCAmount));
            Assert.True(Shop.IsAvailable(Turbo, "A"));
            // Undoing owner C drops all its purchases, and that removal is saved too: after the
            // restart, C's turbo is gone as well.
            Shop.UndoPurchasesForOwner("C");
            Assert.False(Shop.IsPurchased(Shop.GetProductByID("TRUCK_003"), "C"));

            Restart();
            Assert.True(Shop.IsAvailable(Turbo, "A"));
            Assert.False(Shop.IsAvailable(Turbo, "B"));
            // B's remaining time still lies between 1.9 and 2 minutes after a restart, so it is
            // measured from the saved purchase time.
            Assert.InRange(Shop.GetPurchaseInformation(Turbo, "B").RemainingTime, TimeSpan.FromMinutes(1.9), TimeSpan.FromMinutes(2));
            Assert.False(Shop.IsPurchased(Turbo, "C"));
            Shop.UndoPurchasesForOwner("D");
            Assert.False(Shop.IsPurchased(Shop.GetProductByID("TRUCK_003"), "D"));
        }

        [Fact]
        public void APaywallIsDroppedAndReportedOnceItsInstallationTimeHasPassed()
        {
            Start();
            // Cuts the turbo's installation to one second for this test.
            Turbo.PaywallSettings.InstallationDuration.Minutes = 0;
            Turbo.PaywallSettings.InstallationDuration.Seconds = 1;
            var removed = new List<PurchaseInformation>();
            Shop.OnPaywallRemoved += removed.Add;

            var information = Shop.PurchaseNoCharge(Turbo, "CARSLOT1");
            Assert.False(Shop.IsAvailable(Turbo, "CARSLOT1"));
            // 1.5 s of simulated frames does not end the paywall. The check uses real elapsed
            // time, which the sleep below provides.
            GameScene.Run(1.5f);
            Assert.Empty(removed);

            Thread.Sleep(1000);
            GameScene.Run(2f);
            // The removal event fires exactly once, with the same PurchaseInformation that the
            // purchase returned.
            Assert.Same(information, Assert.Single(removed));
            Assert.True(Shop.IsAvailable(Turbo, "CARSLOT1"));
        }
    }
}
