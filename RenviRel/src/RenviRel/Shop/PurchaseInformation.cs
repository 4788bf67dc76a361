using System;
using UnityEngine;

namespace RenviRel.Shop
{
    /// <summary>
    /// One product bought by one owner. Saved under ShopManager's purchase key as the purchase time
    /// (UTC ticks) and the averted flag. A product with a paywall installs for its
    /// InstallationDuration after the purchase unless the paywall was averted.
    /// </summary>
    public class PurchaseInformation
    {
        private DateTime purchaseTime;
        private bool paywallAverted;

        public ShopProduct Product { get; private set; }
        public string OwnerID { get; private set; }
        /// <summary>
        /// As of the last UpdatePaywallTimer, which ShopManager calls at intervals.
        /// </summary>
        public bool HasActivePaywall { get; private set; }

        public bool PaywallAverted
        {
            get { return paywallAverted; }
            set
            {
                paywallAverted = value;
                UpdatePaywallTimer();
            }
        }

        /// <summary>
        /// Read from the wall clock, so installing goes on while the game is closed.
        /// </summary>
        public TimeSpan RemainingTime
        {
            get
            {
                if (!Product.HasPaywall || paywallAverted)
                {
                    return TimeSpan.Zero;
                }
                TimeSpan remaining = purchaseTime + Product.PaywallSettings.InstallationDuration.ToTimeSpan() - DateTime.UtcNow;
                return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
            }
        }

        public PurchaseInformation(ShopProduct product, string ownerID)
        {
            Product = product;
            OwnerID = ownerID;
            purchaseTime = DateTime.UtcNow;
            UpdatePaywallTimer();
        }

        public void UpdatePaywallTimer()
        {
            HasActivePaywall = RemainingTime > TimeSpan.Zero;
        }

        public bool IsAvailable()
        {
            UpdatePaywallTimer();
            return !HasActivePaywall;
        }

        public void Save()
        {
            PlayerPrefs.SetString(GetPlayerPrefsKey(Product, OwnerID), purchaseTime.Ticks + ";" + (paywallAverted ? 1 : 0));
            PlayerPrefs.Save();
        }

        public static PurchaseInformation LoadFromPlayerPrefs(ShopProduct product, string ownerID)
        {
            string[] values = PlayerPrefs.GetString(GetPlayerPrefsKey(product, ownerID)).Split(';');
            PurchaseInformation purchaseInfo = new PurchaseInformation(product, ownerID);
            purchaseInfo.purchaseTime = new DateTime(long.Parse(values[0]), DateTimeKind.Utc);
            purchaseInfo.PaywallAverted = values[1] == "1";
            return purchaseInfo;
        }

        private static string GetPlayerPrefsKey(ShopProduct product, string ownerID)
        {
            return ShopManager.Instance.GetPlayerPrefsPurchaseInfoKey(product, ownerID);
        }
    }
}
