/*
 * Base for products bought through the Sparrow store. Buy hands the product to ShopManager, which
 * starts the purchase; ShopManager's Sparrow handlers later call OnPurchaseCompleted,
 * OnPurchaseFailed or OnPurchaseCancelled. The completion step turns off ads when RemovesAds is
 * set and records in removedAds whether this purchase did so, for subclasses to report. Price text
 * is fetched from Sparrow by ID.
 */
using ZalvaTor.Gui.IngameMessage;
using RenviRel.Gui.Menus.MessageBox.Contents;
using ZalvaTor.Core.Managers;
using RenviRel.Gui.MessageBox;
using RenviRel.Ads;
using UnityEngine;

namespace RenviRel.Shop.VirtualProducts
{
    public abstract class VirtualProduct : MonoBehaviour
    {
        /// <summary>
        /// Sent as the amount of the analytics business event when a purchase of this product
        /// completes.
        /// </summary>
        public int trackingPriceUSD;

        /// <summary>
		/// Unique ID of this virtual product in the Sparrow database.
		/// </summary>
		public string ID = "com.sparrow.x.y";

		/// <summary>
		/// Cached price of the product as a string.
		/// </summary>
		/// <value>The price.</value>
		public string Price
		{
			// Not stored: every read calls GetPrice and queries Sparrow again.
			get { return GetPrice(); }
		}

        public Sprite SpriteTitle;

        public bool RemovesAds;

		/// <summary>
		/// Set only by OnPurchaseCompleted; subclasses read it after calling the base method.
		/// </summary>
		protected bool removedAds
		{
			get;
			private set;
		}

        public virtual void Buy()
        {
            ShopManager shopMan = ShopManager.Instance;
            if(shopMan != null)
            {
                // The purchase goes through ShopManager, which disables user control and owns the
                // result handlers.
                shopMan.Purchase(this);
            }
            else
            {
                Debug.LogWarning(string.Format("Could not purchase VirtualProduct with ID \"{0}\" because Sparrow could not be found.", this.ID));
            }
        }

        /// <summary>
        /// Called when a purchase was completed.
        /// </summary>
        public virtual void OnPurchaseCompleted()
        {
            // Reset on every completion so a flag left by an earlier purchase is not reported
            // again.
            this.removedAds = false;

            // If ads were already removed, the flag stays false even for an ad-removing product.
            if (this.RemovesAds && !AdManager.Instance.AdsRemoved)
            {
                AdManager.Instance.AdsRemoved = true;
                this.removedAds = true;
            }
        }

        /// <summary>
        /// Called when a purchase fails.
        /// </summary>
        public virtual void OnPurchaseFailed()
        {
            MessageBox.Show("Purchase failed.", DefaultMessageBoxContent.MessageBoxOptions.OK);
        }

        /// <summary>
        /// Called when a purchase is cancelled.
        /// </summary>
        public virtual void OnPurchaseCancelled()
        {
            MessageBox.Show("Purchase cancelled.", DefaultMessageBoxContent.MessageBoxOptions.OK);
        }

        /// <summary>
        /// Returns the price of the product.
        /// </summary>
        public virtual string GetPrice()
        {
            // The empty string is returned when Sparrow is absent or the price lookup throws.
            string price = string.Empty;

            Sparrow sparrow = Sparrow.GetInstance();
            if (sparrow != null)
            {
                try
                {
                    // Any exception from Sparrow is caught and logged, leaving the empty string.
                    price = sparrow.GetPurchasePrice(this.ID);
                }
                catch
                {
                    Debug.LogWarning(string.Format("There was a problem fetching the price of product with ID \"{0}\"  from Sparrow.", this.ID));
                }
            }

            return price;
        }
    }
}
