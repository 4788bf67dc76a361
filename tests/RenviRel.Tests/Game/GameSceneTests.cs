/*
 * Loads the main-menu scene on a save with dollars already set. It checks that the managers woke
 * with their data: garage slots and products, shop products, ads, profile values and the main
 * menu.
 */
using System.Linq;
using RenviRel.Ads;
using RenviRel.Gui.Menus;
using RenviRel.Shop;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;

namespace RenviRel.Tests.Game
{
    public class GameSceneTests : GameTest
    {
        [Fact]
        public void TheMainMenuSceneWakesTheManagersWithTheirDataLoaded()
        {
            // The value is written before the load, so the profile's 700 has to come from
            // PlayerPrefs.
            PlayerPrefs.SetInt("PROFILE_DOLLARS", 700);

            GameScene.Load();
            GameScene.Run(1f);

            // a slot per car, the first one unlocked and selected; the cars' and store products cached
            var shop = Manager<ShopManager>.Instance;
            Assert.Equal(new[] { true, false, false }, Garage.CarSlots.Select(slot => slot.IsUnlocked));
            Assert.Same(Garage.CarDatabase.Cars[0], Garage.SelectedCarSlot.Car);
            Assert.Equal(2, Garage.TrailerSlots.Count);
            // Car slot 2 maps to product index 1 in the shop database.
            Assert.Same(shop.ProductDatabase.Products[1], Garage.GetCarShopProduct(Garage.CarSlots[1]));
            Assert.NotNull(shop.GetVirtualProduct("com.renvirel.removeads"));
            Assert.True(Manager<AdManager>.Instance.AdsEnabled);
            Assert.Equal(700, Profile.Dollars);
            Assert.Equal(1, Profile.Level);
            Assert.IsType<OcMainMenu>(ActiveMenu);
        }
    }
}
