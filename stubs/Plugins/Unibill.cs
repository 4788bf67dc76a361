// Stand-in for the Unibill billing SDK (not its code). Initialise reads the inventory file that SfUnibillConfig writes
// (unibillInventory.json.txt under Application.persistentDataPath) and reports SUCCESS (CRITICAL_ERROR without the file);
// items come from it: title = its name, price = its Google Play price or a $0.99 placeholder. Nothing is ever paid: a
// purchase fails (unpaid) unless a test has called Unibiller.CompleteNextPurchase() or CancelNextPurchase() first.
// Purchase counts start at 0 at each Initialise; a restore succeeds and restores nothing. No store, receipt check,
// hosted config, currency or runtime products.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public enum UnibillState
{
    SUCCESS,
    SUCCESS_WITH_ERRORS,
    CRITICAL_ERROR
}

public class PurchasableItem
{
    public string Id { get; internal set; }
    public string receipt { get; internal set; }
    public string localizedTitle { get; internal set; }
    public string localizedPriceString { get; internal set; }
}

public static class Unibiller
{
    static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
    static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
    static bool completeNext, cancelNext;

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseRefunded;
    public static event Action<bool> onTransactionsRestored;

    /// <summary>Stand-in only: the next purchase completes.</summary>
    public static void CompleteNextPurchase()
    {
        completeNext = true;
        cancelNext = false;
    }

    /// <summary>Stand-in only: the user cancels the next purchase.</summary>
    public static void CancelNextPurchase()
    {
        cancelNext = true;
        completeNext = false;
    }

    public static void Initialise(object runtimeProducts = null)
    {
        items.Clear();
        counts.Clear();
        string path = Application.persistentDataPath + "/unibillInventory.json.txt";
        if (!File.Exists(path))
        {
            onBillerReady?.Invoke(UnibillState.CRITICAL_ERROR);
            return;
        }
        using (JsonDocument inventory = JsonDocument.Parse(File.ReadAllText(path)))
        {
            foreach (JsonProperty item in inventory.RootElement.GetProperty("purchasableItems").EnumerateObject())
            {
                JsonElement price;
                bool priced = item.Value.GetProperty("platforms").GetProperty("GooglePlay").TryGetProperty("priceInLocalCurrency", out price);
                items[item.Name] = new PurchasableItem
                {
                    Id = item.Name,
                    localizedTitle = item.Value.GetProperty("name").GetString(),
                    localizedPriceString = "$" + (priced ? price.GetString() : "0.99")
                };
            }
        }
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        PurchasableItem item;
        items.TryGetValue(id, out item);
        return item;
    }

    public static int GetPurchaseCount(string id)
    {
        int count;
        counts.TryGetValue(id, out count);
        return count;
    }

    public static void initiatePurchase(string id, string developerPayload = "")
    {
        PurchasableItem item = GetPurchasableItemById(id);
        bool complete = completeNext && item != null, cancel = cancelNext;
        completeNext = cancelNext = false;
        Debug.Log("Unibill stand-in: purchase of " + id + (complete ? " completed" : cancel ? " cancelled" : " unpaid"));
        if (complete)
        {
            counts[id] = GetPurchaseCount(id) + 1;
            item.receipt = "stand-in receipt";
            onPurchaseComplete?.Invoke(item);
        }
        else
        {
            onPurchaseFailed?.Invoke(new Unibill.PurchaseFailedEvent(item ?? new PurchasableItem { Id = id },
                cancel ? Unibill.PurchaseFailureReason.CANCELLED : Unibill.PurchaseFailureReason.UNKNOWN));
        }
    }

    public static void restoreTransactions()
    {
        onTransactionsRestored?.Invoke(true);
    }
}

namespace Unibill
{
    public enum PurchaseFailureReason
    {
        UNKNOWN,
        CANCELLED
    }

    public class PurchaseFailedEvent
    {
        public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason)
        {
            PurchasedItem = item;
            Reason = reason;
        }

        public PurchasableItem PurchasedItem { get; private set; }
        public PurchaseFailureReason Reason { get; private set; }
    }
}

namespace Unibill.Impl
{
    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonSerializer.Serialize(json);
        }
    }
}
