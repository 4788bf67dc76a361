using OnePF;

/// <summary>
/// The biller for the Nokia store, through OpenIAB (SfNokiaBillerConfig has mapped the store's SKUs). Prices and titles
/// come from the inventory that is queried once billing is supported; a consumable is consumed before it completes.
/// </summary>
public class SfBillerIntegrationNokia : SfLibBillerIntegration
{
	// OpenIAB's error code for a purchase the user cancelled.
	const int UserCancelled = -1005;

	Inventory _inventory;
	string _pendingId;

	public override bool DoInitialise()
	{
		OpenIABEventManager.billingSupportedEvent += BillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += error => OnBillerReady(enSfBillerResult.CRITICAL_ERROR);
		OpenIABEventManager.queryInventorySucceededEvent += inventory => _inventory = inventory;
		OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += purchase => OnPurchaseComplete(purchase.Sku, purchase.OriginalJson);
		OpenIABEventManager.restoreSucceededEvent += () => OnTransactionsRestored(true);
		OpenIABEventManager.restoreFailedEvent += error => OnTransactionsRestored(false);
		OpenIAB.init(new Options { prefferedStoreNames = new[] { OpenIAB_Android.STORE_NOKIA } });
		return true;
	}

	public override bool DoInitiatePurchase(SfPurchase item)
	{
		return DoInitiatePurchase(item._id);
	}

	public override bool DoInitiatePurchase(string purchaseId)
	{
		_pendingId = purchaseId;
		OpenIAB.purchaseProduct(purchaseId);
		return true;
	}

	// Like Unibill, these throw for an id the inventory does not hold.
	public override string GetPurchasePrice(string purchaseId)
	{
		return _inventory.GetSkuDetails(purchaseId).Price;
	}

	public override string GetPurchaseTitle(string purchaseId)
	{
		return _inventory.GetSkuDetails(purchaseId).Title;
	}

	public override int GetPurchaseCount(SfPurchase item)
	{
		return GetPurchaseCount(item._id);
	}

	public override int GetPurchaseCount(string purchaseId)
	{
		return _inventory.HasPurchase(purchaseId) ? 1 : 0;
	}

	public override bool DoRestoreTransactions()
	{
		OpenIAB.restoreTransactions();
		return true;
	}

	void BillingSupported()
	{
		OnBillerReady(enSfBillerResult.SUCCESS);
		OpenIAB.queryInventory(SfLibBillerManager._purchases.ConvertAll(p => p._id).ToArray());
	}

	void PurchaseSucceeded(Purchase purchase)
	{
		SfPurchase item = SfLibBillerManager._purchases.Find(p => p._id == purchase.Sku);
		if (item != null && item._consumable)
			OpenIAB.consumeProduct(purchase);
		else
			OnPurchaseComplete(purchase.Sku, purchase.OriginalJson);
	}

	void PurchaseFailed(int errorCode, string error)
	{
		// The event names no SKU: it answers the pending purchase.
		if (errorCode == UserCancelled)
			OnPurchaseCancelled(_pendingId);
		else
			OnPurchaseFailed(_pendingId);
	}
}
