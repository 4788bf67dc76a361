using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Management.Statistics;
using UnityEngine;
using Xunit;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Tests.Game.Shop
{
    public class ProfileBarTests : ShopScene
    {
        static string Bar()
        {
            var small = Object.FindObjectOfType<PlayerProfileBarSmall>();
            var bar = Object.FindObjectOfType<PlayerProfileBar>();
            return small != null ? "small " + small.TextXP.text + " " + small.TextCoins.text + " " + small.TextVC.text
                : "full " + bar.TextXP.text + " " + bar.TextMoney.text + " " + bar.TextGears.text;
        }

        [Fact]
        public void TheProfileBarsShowTheProfileFollowItWhileShownAndOpenTheShop()
        {
            PlayerPrefs.SetInt("PROFILE_DOLLARS", 700);
            PlayerPrefs.SetInt("sf.vc.amount", 40);
            Open();
            var profile = PlayerProfile.Instance;
            Assert.Equal("small 1 700 40", Bar());
            profile.Dollars = 650;
            profile.VCAmount = 45;
            profile.AddXP(100);
            Assert.Equal("small 2 650 45", Bar());

            Press("Garage");
            Assert.Equal("full 2 650 45", Bar());
            profile.Dollars = 600;
            profile.VCAmount = 30;
            profile.AddXP(100);
            Assert.Equal("full 3 600 30", Bar());
            Press("BuyCurrency");
            Assert.IsType<ShopMenu>(Manager<MenuManager>.Instance.ActiveMenu);

            Press("Back");
            Press("Back");
            Assert.Equal("small 3 600 30", Bar());
            Press("Shop");
            Assert.IsType<ShopMenu>(Manager<MenuManager>.Instance.ActiveMenu);
        }
    }
}
