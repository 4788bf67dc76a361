/*
 * Connects Unibill's static API to the SfLibBillerIntegration base class. DoInitialise subscribes
 * the handlers before starting Unibill, so events raised by initialisation reach them. Purchase
 * and restore requests return true at once; their outcome arrives later through the handlers. The
 * handlers turn Unibill items, states and failure reasons into item ids and enSfBillerResult
 * values and pass them to the base class's On... methods. Price, title and count lookups hand the
 * id straight to Unibiller.
 */
using System;
using UnityEngine;

public class SfBillerIntegrationUnibill : SfLibBillerIntegration
{
    public override bool DoInitialise()
    {
		Unibiller.onBillerReady 		+= OnBillerReadyEvent;
		Unibiller.onPurchaseComplete 	+= OnPurchaseCompleteEvent;
		Unibiller.onPurchaseFailed 		+= OnPurchaseFailedEvent;
		Unibiller.onPurchaseRefunded 	+= OnPurchaseRefundedEvent;
		Unibiller.onTransactionsRestored 	+= OnTransactionsRestoredEvent;
		// The handlers above must already be attached when this runs, or an early ready or restore
		// event would be lost.
		Unibiller.Initialise (null);
        return true;
    }

	public override bool DoInitiatePurchase(SfPurchase item)
    {
		// The purchase is started by id alone; an empty string is passed as the second argument.
		Unibiller.initiatePurchase (item._id, string.Empty);
		return true;
    }

	public override bool DoInitiatePurchase(string purchaseId)
	{
		Unibiller.initiatePurchase (purchaseId, string.Empty);
		return true;
	}
	
	public override string GetPurchasePrice(string purchaseId)
    {
		return Unibiller.GetPurchasableItemById (purchaseId).localizedPriceString;
    }
	
	public override string GetPurchaseTitle(string purchaseId)
    {
		return Unibiller.GetPurchasableItemById (purchaseId).localizedTitle;
    }
	
	public override int GetPurchaseCount (SfPurchase item)
    {
		return Unibiller.GetPurchaseCount (item._id);
    }

	public override int GetPurchaseCount (String purchaseId)
	{
		return Unibiller.GetPurchaseCount (purchaseId);
	}

	public override bool DoRestoreTransactions ()
	{
		Unibiller.restoreTransactions ();
		return true;
	}

    public void OnBillerReadyEvent (UnibillState state)
    {
		// A state not listed here is ignored, and OnBillerReady is not called for it.
		switch(state)
		{
		case UnibillState.SUCCESS:
			OnBillerReady(enSfBillerResult.SUCCESS);
			break;
		case UnibillState.SUCCESS_WITH_ERRORS:
			OnBillerReady(enSfBillerResult.SUCCESS_WITH_ERRORS);
			break;
		case UnibillState.CRITICAL_ERROR:
			OnBillerReady(enSfBillerResult.CRITICAL_ERROR);
			break;
		}
    }
    
	public void OnPurchaseCancelledEvent (PurchasableItem item)
    {
		OnPurchaseCancelled (item.Id);
	}
    
	public void OnPurchaseCompleteEvent (PurchasableItem item)
    {
		UnityEngine.Debug.Log ("Unibill Complete");
		OnPurchaseComplete (item.Id, item.receipt);
    }
    
	public void OnPurchaseFailedEvent (Unibill.PurchaseFailedEvent failedEvent)
    {
		// A failure whose reason is CANCELLED is reported as a cancellation, not as a failed
		// purchase.
		if(failedEvent.Reason == Unibill.PurchaseFailureReason.CANCELLED)
			OnPurchaseCancelled (failedEvent.PurchasedItem.Id);
		else
			OnPurchaseFailed (failedEvent.PurchasedItem.Id);
    }
	
	public void OnPurchaseRefundedEvent (PurchasableItem item)
    {
		OnPurchaseRefunded (item.Id);
    }
	
	public void OnTransactionsRestoredEvent (bool success)
    {
		OnTransactionsRestored (success);
    }
}
