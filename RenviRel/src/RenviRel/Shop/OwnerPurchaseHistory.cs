using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Shop
{
    /// <summary>
    /// ShopManager's in-memory cache of one owner's purchases, keyed by product. The purchase keys of
    /// the owner are also saved, under "SHOP_PURCHASEHISTORY_" and the owner ID, so that an undo finds
    /// those not cached this session.
    /// </summary>
    public class OwnerPurchaseHistory
    {
        private readonly string ownerID;
        private readonly Dictionary<ShopProduct, PurchaseInformation> purchases = new Dictionary<ShopProduct, PurchaseInformation>();
        private readonly List<string> savedKeys;

        public OwnerPurchaseHistory(string ownerID)
        {
            this.ownerID = ownerID;
            savedKeys = new List<string>(PlayerPrefs.GetString(GetSavedKeysKey()).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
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
            string key = ShopManager.Instance.GetPlayerPrefsPurchaseInfoKey(purchaseInfo.Product, ownerID);
            if (!savedKeys.Contains(key))
            {
                savedKeys.Add(key);
                PlayerPrefs.SetString(GetSavedKeysKey(), string.Join(",", savedKeys));
            }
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
        /// Deletes the owner's saved purchases and clears the cache.
        /// </summary>
        public void UndoPurchases()
        {
            foreach (string key in savedKeys)
            {
                PlayerPrefs.DeleteKey(key);
            }
            PlayerPrefs.DeleteKey(GetSavedKeysKey());
            savedKeys.Clear();
            purchases.Clear();
            PlayerPrefs.Save();
        }

        private string GetSavedKeysKey()
        {
            return "SHOP_PURCHASEHISTORY_" + ownerID;
        }
    }
}
