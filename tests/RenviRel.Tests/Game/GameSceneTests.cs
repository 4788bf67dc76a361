using System;
using System.IO;
using System.Linq;
using RenviRel.Ads;
using RenviRel.Gui.Menus;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Tests.Game
{
    public class GameSceneTests : IDisposable
    {
        public GameSceneTests() => Host.Reset(Directory.CreateTempSubdirectory("game").FullName);

        // The level builder outlives Host.Reset: later tests start without the game's.
        public void Dispose() => Host.SceneBuilder = null;

        [Fact]
        public void TheMainMenuSceneWakesTheManagersWithTheirDataLoaded()
        {
            PlayerPrefs.SetInt("PROFILE_DOLLARS", 700);

            GameScene.Load();
            GameScene.Run(1f);

            // a slot per car, the first one unlocked and selected; the cars' and store products cached
            var garage = Manager<GarageManager>.Instance;
            var shop = Manager<ShopManager>.Instance;
            Assert.Equal(new[] { true, false, false }, garage.CarSlots.Select(slot => slot.IsUnlocked));
            Assert.Same(garage.CarDatabase.Cars[0], garage.SelectedCarSlot.Car);
            Assert.Equal(2, garage.TrailerSlots.Count);
            Assert.Same(shop.ProductDatabase.Products[1], garage.GetCarShopProduct(garage.CarSlots[1]));
            Assert.NotNull(shop.GetVirtualProduct("com.renvirel.removeads"));
            Assert.True(Manager<AdManager>.Instance.AdsEnabled);
            Assert.Equal(700, PlayerProfile.Instance.Dollars);
            Assert.Equal(1, PlayerProfile.Instance.Level);
            Assert.IsType<OcMainMenu>(Manager<MenuManager>.Instance.ActiveMenu);
        }
    }
}
