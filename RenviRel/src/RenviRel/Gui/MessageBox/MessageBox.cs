using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Shop;
using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;

namespace RenviRel.Gui.MessageBox
{
    /// <summary>
    /// Modal popup showing one content at a time. While it is open only its content takes presses.
    /// </summary>
    public class MessageBox : Manager<MessageBox>
    {
        /// <summary>
        /// Prefab of the text box that the string overloads show.
        /// </summary>
        public DefaultMessageBoxContent DefaultContent;

        private MessageBoxContent content;

        public bool IsActive
        {
            get { return content != null; }
        }

        public MessageBoxContent MessageBoxContent
        {
            get { return content; }
        }

        /// <summary>
        /// Instantiates the content prefab into the box, replacing (without its events) any open content.
        /// </summary>
        public static T Show<T>(T contentPrefab) where T : MessageBoxContent
        {
            MessageBox box = Instance;
            if (box.content != null)
                box.Remove();

            T shown = Instantiate(contentPrefab);
            shown.transform.parent = box.transform;
            shown.transform.localPosition = Vector3.zero;
            box.content = shown;
            Manager<GuiManager>.Instance.ModalRoot = box.transform;
            return shown;
        }

        public static DefaultMessageBoxContent Show(string text, DefaultMessageBoxContent.MessageBoxOptions options)
        {
            DefaultMessageBoxContent shown = Show(Instance.DefaultContent);
            shown.SetText(text, options);
            return shown;
        }

        public static DefaultMessageBoxContent ShowInsufficientCurrency(CurrencyType currencyType)
        {
            return Show("You don't have enough\n" + Manager<ShopManager>.Instance.GetCurrencyNamePlural(currencyType) + ".", DefaultMessageBoxContent.MessageBoxOptions.OK);
        }

        /// <summary>
        /// Asks Yes/No; the caller charges on OnYesClicked.
        /// </summary>
        public static DefaultMessageBoxContent ShowPurchaseConfirmation(CurrencyType currencyType, int price)
        {
            ShopManager shopManager = Manager<ShopManager>.Instance;
            string currency = currencyType == CurrencyType.VC ? shopManager.VCNamePlural : shopManager.CoinsNamePlural;
            return Show("Buy this for\n" + price + " " + currency + "?", DefaultMessageBoxContent.MessageBoxOptions.YesNo);
        }

        /// <summary>
        /// Tells that sign-in failed; offerContinue asks Yes/No whether to go on without it.
        /// </summary>
        public static DefaultMessageBoxContent ShowGameServiceLoginFailed(bool offerContinue = true)
        {
            if (offerContinue)
                return Show("Sign-in failed.\nContinue without it?", DefaultMessageBoxContent.MessageBoxOptions.YesNo);
            return Show("Sign-in failed.", DefaultMessageBoxContent.MessageBoxOptions.OK);
        }

        /// <summary>
        /// Closes the box and raises the content's OnClosed.
        /// </summary>
        public void Close()
        {
            Remove().RaiseClosed();
        }

        private MessageBoxContent Remove()
        {
            MessageBoxContent removed = content;
            content = null;
            Manager<GuiManager>.Instance.ModalRoot = null;
            removed.gameObject.SetActive(false);
            Destroy(removed.gameObject);
            return removed;
        }
    }
}
