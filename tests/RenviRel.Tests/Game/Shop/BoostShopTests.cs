/*
 * Checks the boost shop reached after pressing Start, Start, Next: buying a boost into the first
 * free storage slot, refunds from pressing a slot, refusals, and how stored boosts load. The Shown
 * helper flattens each boost display (ID, whether Buy is visible, icon colour) and each slot's
 * boost into one string, for example "NITRO_001 Buy white; ARMOR_001 Buy white; _ _ _ ". Storage
 * is also checked as saved in PlayerPrefs: a comma-separated list with one entry per slot.
 */
using System.Linq;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus.BoostShop;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;

namespace RenviRel.Tests.Game.Shop
{
    public class BoostShopTests : GameTest
    {
        static BoostShopMenu BoostShop => Menu<BoostShopMenu>();

        /// <summary>
        /// Each boost with its Buy (when shown) and its icon's colour, then each slot's boost (when its icon shows).
        /// </summary>
        static string Shown() =>
            string.Concat(BoostShop.BoostDisplays.Select(d => d.Boost.ID + (d.ButtonBuy.gameObject.activeSelf ? " Buy " : " ")
                + (d.SpriteRendererIcon.color.Equals(Color.white) ? "white; " : d.SpriteRendererIcon.color.Equals(Color.gray) ? "gray; " : "?; ")))
            + string.Concat(BoostShop.BoostSlotDisplays.Select(slot => slot.SpriteRendererIcon.sprite == null ? "_ " : slot.CarBoost.ID + " "));

        [Fact]
        public void ABoostBoughtFillsTheFirstFreeSlotWhichPulsesAndPressingTheSlotRefundsIt()
        {
            // VC is seeded through its saved key before Start so the profile loads 25.
            PlayerPrefs.SetInt("sf.vc.amount", 25);
            Start();
            Press("Start", "Start", "Next");
            Assert.Equal("NITRO_001 Buy white; ARMOR_001 Buy white; _ _ _ ", Shown());

            // The nitro costs 10 VC (25 → 15). It goes into slot 0, is saved as "NITRO_001,," and
            // its shop entry turns gray with Buy hidden.
            Press("Buy#1");
            Assert.Equal(15, PlayerPrefs.GetInt("sf.vc.amount"));
            Assert.Equal("NITRO_001,,", PlayerPrefs.GetString("GARAGE_CARBOOSTSTORAGE"));
            Assert.Equal("NITRO_001 gray; ARMOR_001 Buy white; NITRO_001 _ _ ", Shown());
            // The filled slot's icon is scaled down while pulsing, while the empty slot next to it
            // stays at full scale.
            Assert.InRange(BoostShop.BoostSlotDisplays[0].SpriteRendererIcon.transform.localScale.x, 0.8f, 0.99f);
            Assert.Equal(1f, BoostShop.BoostSlotDisplays[1].SpriteRendererIcon.transform.localScale.x);

            // Pressing the filled slot gives back the 10 VC, empties the saved storage to ",," and
            // restores the shop row.
            Press("Button#1");
            Assert.Equal(25, Profile.VCAmount);
            Assert.Equal(",,", PlayerPrefs.GetString("GARAGE_CARBOOSTSTORAGE"));
            Assert.Equal("NITRO_001 Buy white; ARMOR_001 Buy white; _ _ _ ", Shown());

            Press("Start");
            Assert.IsType<DerbyGameMode>(Manager<GameModeManager>.Instance.GameMode);
        }

        [Fact]
        public void BuyingIsRefusedWithAMessageWhenVCIsShortTheBoostIsActiveOrStorageIsFull()
        {
            PlayerPrefs.SetInt("sf.vc.amount", 9);
            Start();
            Press("Start", "Start", "Next");
            var storage = Garage.BoostStorage;
            var nitro = BoostShop.BoostDisplays[0].Boost;

            // 9 VC is one short of the nitro's 10, so the diamonds message appears.
            Press("Buy#1");
            Assert.Equal("You don't have enough\ndiamonds.", Message);
            Press("Close");
            Profile.VCAmount = 100;
            // Adding straight to storage makes the nitro active, so buying it again is refused
            // with a different message.
            storage.AddBoost(nitro);
            Press("Buy#1");
            Assert.Equal("Boost is already active.", Message);
            Press("Close");
            storage.AddBoost(nitro);
            storage.AddBoost(nitro);
            // Three nitros fill all three slots, so even a different boost (the armour) is refused
            // for lack of space.
            Press("Buy#2");
            Assert.Equal("No empty boost\nslots left.", Message);

            Assert.Equal(100, Profile.VCAmount);
            Assert.Equal(new[] { nitro, nitro, nitro }, storage.Boosts);
            // No refusal charged VC or wrote storage. Direct AddBoost calls did not save either,
            // so the key was never set.
            Assert.False(PlayerPrefs.HasKey("GARAGE_CARBOOSTSTORAGE"));
        }

        [Fact]
        public void TheMenuShowsTheStoredBoostsWhenStacked()
        {
            // The empty first and third entries keep the armour in slot 1. The shop shows it gray
            // and without Buy.
            PlayerPrefs.SetString("GARAGE_CARBOOSTSTORAGE", ",ARMOR_001,");
            Start();
            Press("Start", "Start", "Next");
            Assert.Equal("NITRO_001 Buy white; ARMOR_001 gray; _ ARMOR_001 _ ", Shown());

            Press("Back");
            Garage.BoostStorage.Clear();
            // Going back and returning after clearing storage shows every slot empty again: the
            // menu rebuilds its view each time it opens.
            Press("Next");
            Assert.Equal("NITRO_001 Buy white; ARMOR_001 Buy white; _ _ _ ", Shown());
        }
    }
}
