/*
 * Checks that the small profile bar on the main menu and the full bar in the garage show level,
 * dollars and VC, follow changes made to the profile while visible, and open the shop menu. Bar
 * looks for whichever bar is present and prints it in one fixed order, so a single string
 * comparison covers all three values.
 */
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.Shop;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.Game.Shop
{
    public class ProfileBarTests : GameTest
    {
        static string Bar()
        {
            var small = Object.FindObjectOfType<PlayerProfileBarSmall>();
            var bar = Object.FindObjectOfType<PlayerProfileBar>();
            // The small bar takes precedence. The full bar is only read when no small bar exists,
            // and is then assumed to be present.
            return small != null ? "small " + small.TextXP.text + " " + small.TextCoins.text + " " + small.TextVC.text
                : "full " + bar.TextXP.text + " " + bar.TextMoney.text + " " + bar.TextGears.text;
        }

        [Fact]
        public void TheProfileBarsShowTheProfileFollowItWhileShownAndOpenTheShop()
        {
            PlayerPrefs.SetInt("PROFILE_DOLLARS", 700);
            PlayerPrefs.SetInt("sf.vc.amount", 40);
            Start();
            Assert.Equal("small 1 700 40", Bar());
            Profile.Dollars = 650;
            Profile.VCAmount = 45;
            // 100 XP moves the player from level 1 to 2, and that level is what the XP text shows.
            Profile.AddXP(100);
            Assert.Equal("small 2 650 45", Bar());

            Press("Garage");
            Assert.Equal("full 2 650 45", Bar());
            Profile.Dollars = 600;
            Profile.VCAmount = 30;
            Profile.AddXP(100);
            Assert.Equal("full 3 600 30", Bar());
            Press("BuyCurrency");
            Assert.IsType<ShopMenu>(ActiveMenu);

            // One Back leaves the shop and the next leaves the garage, so the main menu's small
            // bar comes back with the latest values.
            Press("Back");
            Press("Back");
            Assert.Equal("small 3 600 30", Bar());
            Press("Shop");
            Assert.IsType<ShopMenu>(ActiveMenu);
        }
    }
}
