/*
 * Checks how garage slots are created and saved. The first start makes a slot per shop product.
 * Purchases and slot edits go to PlayerPrefs, and Restart reloads from the same save. The buy flow
 * is checked with each currency choice and with the confirmation answered either way.
 */
using System.Collections.Generic;
using System.Linq;
using RenviRel.Shop;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.Game.Garage
{
    public class SlotTests : GameTest
    {
        [Fact]
        public void TheFirstStartMakesASlotPerProductAndTheNextLoadsThem()
        {
            Start();
            Profile.Dollars = 5000;

            Assert.Equal(new[] { "TRUCK_001", "TRUCK_002", "TRUCK_003" }, Garage.CarSlots.Select(slot => slot.Car.ID));
            Assert.Equal(new[] { true, false, false }, Garage.CarSlots.Select(slot => slot.IsUnlocked));
            Assert.Equal(new[] { "TRAILER_001", "TRAILER_002" }, Garage.TrailerSlots.Select(slot => slot.Trailer.ID));
            Assert.Equal(new[] { true, false }, Garage.TrailerSlots.Select(slot => slot.IsUnlocked));
            Assert.Equal(1, Garage.SelectedCarSlot.SlotNumber);
            Assert.Equal(1, Garage.SelectedTrailerSlot.SlotNumber);
            Press("Garage", "NextCar", "BoxCoinsButton", "Yes");
            // Slot 2's trailer is cleared and saved, which lets the test show that a reload keeps
            // the saved null and does not refill it from the products.
            Garage.TrailerSlots[1].Trailer = null;
            Garage.TrailerSlots[1].SaveToPlayerPrefs();

            Restart();

            Assert.Null(Garage.TrailerSlots[1].Trailer);
            Assert.Equal(new[] { "TRUCK_001", "TRUCK_002", "TRUCK_003" }, Garage.CarSlots.Select(slot => slot.Car.ID));
            Assert.Equal(new[] { true, true, false }, Garage.CarSlots.Select(slot => slot.IsUnlocked));
            Assert.Equal(new[] { true, false }, Garage.TrailerSlots.Select(slot => slot.IsUnlocked));
            // The car bought before the restart is still selected after it.
            Assert.Equal(2, Garage.SelectedCarSlot.SlotNumber);
        }

        [Fact]
        public void BuyingTrailerSlotTwoLeavesCarSlotTwo()
        {
            Start();
            Profile.Dollars = 3000;
            // Buying trailer slot 2 must leave car slot 2 locked after reload.
            Garage.BuyTrailerSlot(Garage.TrailerSlots[1], CurrencyType.Dollars);
            Press("Yes");

            Restart();

            Assert.True(Garage.TrailerSlots[1].IsUnlocked);
            Assert.False(Garage.CarSlots[1].IsUnlocked);
        }

        [Fact]
        public void AProductAddedLaterAddsItsSlotAndLeavesTheOthers()
        {
            // The save of a version that sold two cars, the second one bought.
            Start();
            Profile.Dollars = 5000;
            Garage.BuyCarSlot(Garage.CarSlots[1], CurrencyType.Dollars);
            Press("Yes");
            // The save is rewritten to look like it has two unlocked slots and no ID for car slot
            // 3. On reload, slot 3 is added back with TRUCK_003 and stays locked.
            PlayerPrefs.SetInt("GARAGE_CARSLOT_TOTALUNLOCKED", 2);
            PlayerPrefs.DeleteKey("GARAGE_CARSLOT_ID_3");

            Restart();

            Assert.Equal(new[] { "TRUCK_001", "TRUCK_002", "TRUCK_003" }, Garage.CarSlots.Select(slot => slot.Car.ID));
            Assert.Equal(new[] { true, true, false }, Garage.CarSlots.Select(slot => slot.IsUnlocked));
        }

        [Theory]
        [InlineData(false, 5000)]
        [InlineData(true, 3000)]
        public void ASlotIsBoughtWithEnoughOfTheChosenCurrencyOnYes(bool trailer, int price)
        {
            Start();
            Profile.Dollars = 6000;
            var results = new List<bool>();
            void Buy()
            {
                if (trailer)
                    Garage.BuyTrailerSlot(Garage.TrailerSlots[1], results.Add);
                else
                    Garage.BuyCarSlot(Garage.CarSlots[1], results.Add);
            }
            bool Unlocked() => trailer ? Garage.TrailerSlots[1].IsUnlocked : Garage.CarSlots[1].IsUnlocked;

            Buy();
            Press("BuyWithVC");
            Assert.Equal("You don't have enough\ndiamonds.", Message);
            Press("Close");
            Buy();
            Press("BuyWithCoins");
            Assert.Equal("Buy this for\n" + price + " coins?", Message);
            Press("No");
            // Answering No passes false to the callback and spends nothing. The later Yes passes
            // true.
            Assert.Equal(new[] { false }, results);
            Assert.Equal(6000, Profile.Dollars);
            Assert.False(Unlocked());
            Buy();
            Press("BuyWithCoins", "Yes");
            Assert.Equal(new[] { false, true }, results);

            Restart();

            // The money spent and the unlock both survive the restart.
            Assert.Equal(6000 - price, Profile.Dollars);
            Assert.True(Unlocked());
        }
    }
}
