/*
 * Drives the garage upgrade menu through the shared game harness by pressing buttons by name, then
 * checks the profile balances, the selected car slot's upgrade levels and skins, and what survives
 * a restart. Two helpers turn the scene into comparable values. One lists a category's slot names
 * in child order. The other reads the material on the spawned car preview. Prices follow from the
 * balances: the turbo takes 800 dollars, Flames takes 250 and the armour plates take 500.
 */
using System.Linq;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.Garage.Components;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;

namespace RenviRel.Tests.Game.Garage
{
    public class UpgradeMenuTests : GameTest
    {
        /// <summary>
        /// Enumerating a Transform yields its direct children in sibling order, so the array
        /// mirrors the slot layout with each name's index prefix.
        /// </summary>
        static string[] Slots(Transform category) => category.Cast<Transform>().Select(slot => slot.name).ToArray();

        /// <summary>
        /// Reads the material name of the first MeshRenderer found on the spawned preview car. That
        /// renderer stands for the body, so a skin change shows up here.
        /// </summary>
        static string BodyMaterial(CarUpgradeMenu menu) => menu.CarUpgradeSelector.CarSelector.SpawnedCar.GetComponentInChildren<MeshRenderer>().material.name;

        [Fact]
        public void TheUpgradeMenuSellsUpgradesAndSkins()
        {
            Start();
            // 1050 dollars cover the turbo (800) and Flames (250) exactly, so each purchase can be
            // checked by the remaining balance. The 5 VC pay for skipping the paywall.
            Profile.Dollars = 1050;
            Profile.VCAmount = 5;
            Press("Garage", "Upgrade");
            var menu = Menu<CarUpgradeMenu>();
            Assert.Equal(new[] { "0_Turbo" }, Slots(menu.CarUpgradeSelector.EngineUpgrades));
            Assert.Equal(new[] { "0_Factory paint", "1_Flames", "2_Steel rims", "3_Chrome rims" }, Slots(menu.CarUpgradeSelector.SkinUpgrades));

            // The turbo, on offer first, installs for two minutes unless its paywall is skipped.
            Press("Buy");
            Assert.Equal(250, Profile.Dollars);
            // The turbo has been paid for but is still installing, so the combined engine level
            // stays at 0 until the paywall ends.
            Assert.Equal(0, Garage.SelectedCarSlot.CalculateCombinedUpgradeLevels().Engine);
            // Skipping spends all 5 VC, takes the FastBuy button away and raises the engine level
            // to 1 at once.
            Press("FastBuy");
            Assert.Null(GameScene.Find("FastBuy"));
            Assert.Equal(0, Profile.VCAmount);
            Assert.Equal(1, Garage.SelectedCarSlot.CalculateCombinedUpgradeLevels().Engine);

            Press("1_Flames", "Buy");
            Assert.Equal(0, Profile.Dollars);
            Assert.Equal("Flames", BodyMaterial(menu));

            // Restart reloads from saved data, so the engine level and the Flames skin (ID
            // SKIN_BODY_2) must have been persisted.
            Restart();

            Assert.Equal(1, Garage.SelectedCarSlot.CalculateCombinedUpgradeLevels().Engine);
            Assert.Equal("SKIN_BODY_2", Garage.SelectedCarSlot.SelectedBodySkin.ID);
        }

        [Fact]
        public void AnUpgradeNeedsItsPriceAndAPaywallItsTimeOrTheSkipPrice()
        {
            Start();
            Press("Garage", "Upgrade");
            // The profile starts with no dollars, so the first Buy is refused with the funds
            // message.
            Press("Buy");
            Assert.Equal("You don't have enough\nfunds.", Message);
            Press("Close");
            Profile.Dollars = 800;
            // With 800 dollars the turbo is bought and starts installing. The following FastBuy
            // fails because there is no VC.
            Press("Buy");
            Press("FastBuy");
            Assert.Equal("You don't have enough\ndiamonds.", Message);
            Press("Close");
            // A second of play leaves the FastBuy button in place: the two-minute installation has
            // not run out.
            GameScene.Run(1f);
            Assert.NotNull(GameScene.Find("FastBuy"));

            // As if the two minutes had passed.
            Garage.CarUpgradeDatabase.Engine[0].PaywallSettings.InstallationDuration.Minutes = 0;
            GameScene.Run(0.1f);

            Assert.Null(GameScene.Find("FastBuy"));
            Assert.Equal(1, Garage.SelectedCarSlot.CalculateCombinedUpgradeLevels().Engine);
        }

        [Fact]
        public void ABoughtUpgradeHandsTheBuyBoxToTheNextFreeOne()
        {
            Start();
            Profile.Dollars = 2000;
            // The first Buy takes the armour plates for 500 dollars. The buy box then moves to the
            // turbo, so the second Buy takes 800 more: 2000 − 500 − 800 = 700.
            Press("Garage", "Upgrade", "0_Armor plates", "Buy", "Buy");

            Assert.Equal(700, Profile.Dollars);
            Assert.Equal(1, Garage.SelectedCarSlot.CalculateCombinedUpgradeLevels().Armor);
            Assert.True(Garage.SelectedCarSlot.HasUpgrade(Garage.CarUpgradeDatabase.Engine[0]));
        }

        [Fact]
        public void BuyingOrChoosingASkinPutsItOnTheSlotAndThePreview()
        {
            Start();
            Profile.Dollars = 450;
            Press("Garage", "Upgrade");
            var menu = Menu<CarUpgradeMenu>();

            // Flames costs 250 of the 450 dollars. After buying it, the price text reads "Owned"
            // and Flames is the slot's body skin.
            Press("1_Flames", "Buy");
            Assert.Equal("Owned", menu.CarUpgradeSelector.BuyBox.GetDisplay(BuyBox.DisplayMode.LargeVertical).TextPrice.text);
            Assert.Equal("SKIN_BODY_2", Garage.SelectedCarSlot.SelectedBodySkin.ID);
            // Buy on the already owned factory paint selects it again. Chrome rims is a wheel
            // skin, so it changes the wheels without touching the body.
            Press("0_Factory paint", "Buy", "3_Chrome rims", "Buy");
            Assert.Equal("SKIN_BODY_1", Garage.SelectedCarSlot.SelectedBodySkin.ID);
            Assert.Equal("SKIN_WHEELS_2", Garage.SelectedCarSlot.SelectedWheelsSkin.ID);
            Assert.Equal("Factory paint", BodyMaterial(menu));
            // Pressing an owned skin, with no Buy, is enough to put it back on the slot and on the
            // preview.
            Press("1_Flames");

            Assert.Equal("SKIN_BODY_2", Garage.SelectedCarSlot.SelectedBodySkin.ID);
            Assert.Equal("Flames", BodyMaterial(menu));
        }

        [Fact]
        public void ALockedCarSlotDisablesEveryUpgradeAndSelectsNone()
        {
            Start();
            Press("Garage", "Upgrade");
            var selector = Menu<CarUpgradeMenu>().CarUpgradeSelector;

            // The second car slot is used here as a locked one. Switching to it must clear the
            // selection and remove the Buy button.
            Menu<CarUpgradeMenu>().SetCarSlot(Garage.CarSlots[1]);

            var upgrades = Garage.CarUpgradeDatabase;
            // Joins all five upgrade lists so that every upgrade's slot button is checked for
            // being non-interactable.
            var all = upgrades.Armor.Concat(upgrades.Brakes).Concat(upgrades.Engine).Concat(upgrades.Wheels).Concat(upgrades.Skins);
            Assert.DoesNotContain(all, upgrade => Manager<GuiManager>.Instance.IsInteractable(selector.GetUpgradeSlot(upgrade).Button));
            Assert.Null(selector.SelectedUpgrade);
            Assert.Null(GameScene.Find("Buy"));
        }
    }
}
