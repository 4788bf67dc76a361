using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using ZalvaTor.Core.Managers;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
    /// <summary>
    /// Offers the remove-ads product with its price and bonus coins; Yes raises OnYesClicked.
    /// </summary>
    public class RemoveAdsMessageBoxContent : MessageBoxContent
    {
        public void SetProduct(CurrencyProduct product)
        {
            TextMessage.text = string.Format("Remove all ads for {0}\nand get {1} bonus {2}!", product.Price, product.DollarAmount, Manager<ShopManager>.Instance.CoinsNamePlural);
        }
    }
}
