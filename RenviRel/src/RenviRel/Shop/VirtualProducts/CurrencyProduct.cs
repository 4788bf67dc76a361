/*
 * A store product that credits the player when Sparrow reports a completed purchase and then shows
 * a summary message. Awake fills the linked CurrencyPlate with the amount matching that plate's
 * currency type. OnPurchaseCompleted builds the message from the amounts and from the ad-removal
 * flag set by the base class.
 */
using UnityEngine;
using RenviRel.Management.Statistics;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.IngameMessage;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using RenviRel.Shop.Gui;
using System.Text;

namespace RenviRel.Shop.VirtualProducts
{
    public class CurrencyProduct : VirtualProduct
    {
        public CurrencyPlate CurrencyPlate;

        public int DollarAmount;
        public int VCAmount;

        private void Awake()
        {
            // Uses Unity object truthiness, so an unassigned or destroyed plate is skipped.
            if(this.CurrencyPlate)
            {
                // A VC plate shows VCAmount; a plate of any other type shows DollarAmount.
                this.CurrencyPlate.Amount = (this.CurrencyPlate.CurrencyType == CurrencyType.VC) ? VCAmount : DollarAmount;
            }
        }

        public override void OnPurchaseCompleted()
        {
            // The base runs first so removedAds is known before the message is built.
            base.OnPurchaseCompleted();

            PlayerProfile pp = PlayerProfile.Instance;
            // A zero or negative amount leaves Dollars unchanged.
            if (this.DollarAmount > 0)
            {
                pp.Dollars += this.DollarAmount;
            }
            pp.Save();

            Debug.Log(string.Format("Added {0} coins and {1} diamonds.", this.DollarAmount, this.VCAmount));

            StringBuilder stbuilder = new StringBuilder();
            stbuilder.AppendLine("Purchase completed!\n");
            ShopManager shopMan = ShopManager.Instance;

            // Only non-zero amounts get a line, each wrapped in a color tag made from the
            // ShopManager's color as hex and its plural currency name.
            if(this.DollarAmount != 0)
            {
                stbuilder.AppendLine(string.Format("Added {0} <color=\"{1}\">{2}</color>", this.DollarAmount, shopMan.CoinsColor.ToHex(), shopMan.CoinsNamePlural));
            }

            if(this.VCAmount != 0)
            {
                stbuilder.AppendLine(string.Format("Added {0} <color=\"{1}\">{2}</color>", this.VCAmount, shopMan.VCColor.ToHex(), shopMan.VCNamePlural));
            }
            
            if(this.removedAds)
            {
                stbuilder.Append("+Removed ads!");
            }

            DefaultMessageBoxContent content = MessageBox.Show(stbuilder.ToString(), DefaultMessageBoxContent.MessageBoxOptions.OK);
            // Applied to the content that Show returned, after the box is created.
            content.TextMessage.characterSize = 0.08f;
        }
    }
}
