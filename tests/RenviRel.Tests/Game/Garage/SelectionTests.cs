/*
 * Checks the garage menus: paging car selection, buying a locked car with diamonds, and showing
 * and buying a trailer. Menus are reached by pressing named buttons. A button that is not shown is
 * checked with GameScene.Find returning null.
 */
using System.Linq;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;

namespace RenviRel.Tests.Game.Garage
{
    public class SelectionTests : GameTest
    {
        [Fact]
        public void TheCarSelectionPagesThroughTheSlotsAndLeadsOn()
        {
            Start();
            Press("Start", "Start");
            var menu = Assert.IsType<CarSelectionMenu>(ActiveMenu);
            // On slot 1 there is no PreviousCar button.
            Assert.Null(GameScene.Find("PreviousCar"));

            // Browsing to slot 3 does not change the selected slot, which stays 1. The locked last
            // slot hides NextCar, Upgrade and Next.
            Press("NextCar", "NextCar");
            Assert.Equal(3, menu.CarSlot.SlotNumber);
            Assert.Null(GameScene.Find("NextCar"));
            Assert.Null(GameScene.Find("Upgrade"));
            Assert.Null(GameScene.Find("Next"));
            Assert.Equal(1, Garage.SelectedCarSlot.SlotNumber);

            // The second page button jumps straight to slot 2.
            Press("PageButton(Clone)#2");
            Assert.Equal(2, menu.CarSlot.SlotNumber);
            Press("PreviousCar", "Upgrade");
            Assert.Equal(menu.CarSlot.Car.name, Assert.IsType<CarUpgradeMenu>(ActiveMenu).CarUpgradeSelector.CarSelector.SpawnedCar.name);
            Press("Back", "Next");
            Assert.IsType<BoostShopMenu>(ActiveMenu);
            Press("Back", "Back");
            Assert.IsType<MissionSelectMenu>(ActiveMenu);
        }

        [Fact]
        public void ALockedCarHasABoxForEachPriceAboveZeroWhoseButtonBuysIt()
        {
            Start();
            Profile.VCAmount = 50;
            // With the car's dollar price set to 0 there is no coin box. The VC box takes all 50
            // diamonds.
            Garage.GetCarShopProduct(Garage.CarSlots[1]).PriceDollars = 0;

            Press("Garage", "NextCar");
            Assert.Null(GameScene.Find("BoxCoinsButton"));
            Press("BoxVCButton", "Yes");

            Assert.Equal(0, Profile.VCAmount);
            // Buying selects the new slot, removes its VC box and shows Upgrade.
            Assert.Equal(2, Garage.SelectedCarSlot.SlotNumber);
            Assert.Null(GameScene.Find("BoxVCButton"));
            Assert.NotNull(GameScene.Find("Upgrade"));
        }

        [Fact]
        public void TheTrailerSelectionShowsATurningTrailerAndSellsIt()
        {
            Start();
            Profile.Dollars = 3000;
            // A GUI camera shows 2 x 5 units up and 2 x 5 x 16/9 across; the display covers the middle half.
            Manager<GuiManager>.Instance.GuiCamera.orthographic = true;
            var display = Menu<TrailerSelectionMenu>().TrailerDisplay;
            // The camera view is 10 units high and 10 × 16/9 ≈ 17.78 wide. A 80/9 ≈ 8.89 by 5
            // rectangle is half of each side, which gives a viewport offset by 25% and sized at
            // 50%.
            display.Rectangle = new Rect(0f, 0f, 80f / 9f, 5f);

            Press("Start", "TrailerDerby", "Start", "Next");
            Assert.IsType<TrailerSelectionMenu>(ActiveMenu);
            var view = display.Camera.rect;
            // The viewport values are rounded to whole percent so float error does not matter.
            Assert.Equal(new[] { 25, 25, 50, 50 }, new[] { view.x, view.y, view.width, view.height }.Select(v => (int)System.Math.Round(v * 100)));
            Press("NextTrailer");
            var trailer = display.SpawnedTrailer;
            Assert.Equal("Tanker", trailer.name);
            // The shown trailer is kinematic and has no gravity, so it only turns in place.
            Assert.True(trailer.GetComponent<Rigidbody>().isKinematic);
            Assert.False(trailer.GetComponent<Rigidbody>().useGravity);
            var angle = trailer.transform.eulerAngles.y;
            GameScene.Run(1f);
            // Over 1 s the yaw change, old minus new and wrapped into 0–360 by adding 360 and
            // taking % 360, matches -TrailerRotationSpeed to within 0.5°.
            Assert.Equal(-display.TrailerRotationSpeed, (angle - trailer.transform.eulerAngles.y + 360f) % 360f, 0.5f);

            // The 3000 dollars cover the trailer's coin price of 3000, as in SlotTests.
            Press("BoxCoinsButton", "Yes", "Next");
            Assert.Equal(2, Garage.SelectedTrailerSlot.SlotNumber);
            Assert.IsType<BoostShopMenu>(ActiveMenu);
        }
    }
}
