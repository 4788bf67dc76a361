/*
 * Fills a message box with a shop product for a car or trailer slot, showing its name and both
 * prices, and reports which currency button the player pressed. SetCarSlot or SetTrailerSlot gets
 * the product from GarageManager; the buttons close the box and raise the matching event, and
 * listeners do the rest.
 */
using System;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Shop;
using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
    /// <summary>
    /// Offers a car or trailer slot for coins or for VC; closing it buys nothing.
    /// </summary>
    public class BuyCarMessageBoxContent : MessageBoxContent
    {
        public TextMesh TextPriceCoins;
        public TextMesh TextPriceVC;
        public Button ButtonBuyWithCoins;
        public Button ButtonBuyWithVC;

        /// <summary>
        /// Raised after the box closes; nothing here charges the player.
        /// </summary>
        public event Action OnBuyWithCoinsClicked;
        public event Action OnBuyWithVCClicked;

        protected override void Awake()
        {
            base.Awake();
            // The lambda reads the event when clicked, so listeners added after Awake are also
            // called.
            ButtonBuyWithCoins.OnClicked += sender => CloseAndRaise(OnBuyWithCoinsClicked);
            ButtonBuyWithVC.OnClicked += sender => CloseAndRaise(OnBuyWithVCClicked);
        }

        public void SetCarSlot(CarSlot carSlot)
        {
            SetProduct(Manager<GarageManager>.Instance.GetCarShopProduct(carSlot));
        }

        public void SetTrailerSlot(TrailerSlot trailerSlot)
        {
            SetProduct(Manager<GarageManager>.Instance.GetTrailerShopProduct(trailerSlot));
        }

        private void SetProduct(ShopProduct product)
        {
            TextMessage.text = product.Name;
            // Plain number text with no currency sign or grouping.
            TextPriceCoins.text = product.GetPrice(CurrencyType.Dollars).ToString();
            TextPriceVC.text = product.GetPrice(CurrencyType.VC).ToString();
        }
    }
}
