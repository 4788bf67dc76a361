using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Shop
{
    /// <summary>
    /// ShopManager's in-memory cache of one owner's purchases, keyed by product.
    /// </summary>
    public class OwnerPurchaseHistory
    {
        private readonly string ownerID;
        private readonly Dictionary<ShopProduct, PurchaseInformation> purchases = new Dictionary<ShopProduct, PurchaseInformation>();

        public OwnerPurchaseHistory(string ownerID)
        {
            this.ownerID = ownerID;
        }

        public bool HasPurchaseInformation(ShopProduct product)
        {
            return purchases.ContainsKey(product);
        }

        /// <summary>
        /// Adds or replaces the entry; the caller has already saved it.
        /// </summary>
        public void SavePurchaseInformation(PurchaseInformation purchaseInfo)
        {
            purchases[purchaseInfo.Product] = purchaseInfo;
        }

        /// <summary>
        /// Returns null when the product is not cached.
        /// </summary>
        public PurchaseInformation GetPurchaseInformation(ShopProduct product)
        {
            PurchaseInformation purchaseInfo;
            purchases.TryGetValue(product, out purchaseInfo);
            return purchaseInfo;
        }

        /// <summary>
        /// Deletes the saved purchases of the cached products and clears the cache.
        /// </summary>
        public void UndoPurchases()
        {
            ShopManager shopManager = ShopManager.Instance;
            foreach (ShopProduct product in purchases.Keys)
            {
                PlayerPrefs.DeleteKey(shopManager.GetPlayerPrefsPurchaseInfoKey(product, ownerID));
            }
            purchases.Clear();
            PlayerPrefs.Save();
        }
    }
}
