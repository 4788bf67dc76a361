using RenviRel.Shop;
using ZalvaTor.Core.Managers;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
    /// <summary>
    /// Announces a reached reward level and its VC, and the next reward level when there is one.
    /// </summary>
    public class XPRewardMessageBoxContent : MessageBoxContent
    {
        public void Show(int rewardLevel, int nextRewardLevel, int vcGained)
        {
            Show(rewardLevel, vcGained);
            TextMessage.text += "\nNext reward at level " + nextRewardLevel + ".";
        }

        public void Show(int rewardLevel, int vcGained)
        {
            TextMessage.text = "You reached level " + rewardLevel + "!\n+" + vcGained + " " + Manager<ShopManager>.Instance.VCNamePlural;
        }
    }
}
