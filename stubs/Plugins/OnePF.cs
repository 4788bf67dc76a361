// Stand-in for the OpenIAB (OnePF) billing SDK (not its code). mapSku keeps the mapping (readable in MappedSkus); init
// reports billing supported; an inventory query answers with the SKUs asked for (title = SKU, empty price, none owned).
// Nothing is ever paid: every purchase fails (unpaid); a restore succeeds and restores nothing. No store is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB
    {
        /// <summary>Stand-in only: the store SKU of each (sku, store) that mapSku was given.</summary>
        public static readonly Dictionary<(string Sku, string Store), string> MappedSkus = new Dictionary<(string, string), string>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            MappedSkus[(sku, storeName)] = storeSku;
        }

        public static void init(Options options)
        {
            OpenIABEventManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            OpenIABEventManager.InventoryQueried(new Inventory(skus));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            Debug.Log("OpenIAB stand-in: purchase of " + sku + " unpaid");
            OpenIABEventManager.PurchaseFailed(6, "unpaid");
        }

        // Never reached: no purchase succeeds here.
        public static void consumeProduct(Purchase purchase)
        {
        }

        public static void restoreTransactions()
        {
            OpenIABEventManager.RestoreSucceeded();
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_NOKIA = "com.nokia.nstore";
    }

    public class Options
    {
        public string[] prefferedStoreNames = new string[0];
    }

    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void InventoryQueried(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
        internal static void PurchaseFailed(int errorCode, string error) { purchaseFailedEvent?.Invoke(errorCode, error); }
        internal static void RestoreSucceeded() { restoreSucceededEvent?.Invoke(); }
    }

    public class Inventory
    {
        readonly Dictionary<string, SkuDetails> details;

        internal Inventory(string[] skus)
        {
            details = skus.ToDictionary(sku => sku, sku => new SkuDetails { Title = sku, Price = string.Empty });
        }

        public SkuDetails GetSkuDetails(string sku) { return details[sku]; }
        public bool HasPurchase(string sku) { return false; }
    }

    public class SkuDetails
    {
        public string Title { get; internal set; }
        public string Price { get; internal set; }
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
        public string OriginalJson { get; internal set; }
    }
}
