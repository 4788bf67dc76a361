using System;
using UnityEngine;

/// <summary>
/// A store adapter: the subclass talks to its store and reports back through the On* methods, which keep IsReady and
/// raise the purchase events (with the purchase's id) that Sparrow listens to.
/// </summary>
public abstract class SfLibBillerIntegration
{
	public enum enSfBillerResult
	{
		SUCCESS,
		SUCCESS_WITH_ERRORS,
		CRITICAL_ERROR
	}

	public event Action<string> onPurchaseComplete;
	public event Action<string> onPurchaseCancelled;
	public event Action<string> onPurchaseFailed;

	/// <summary>True once the store has answered the initialisation without a critical error.</summary>
	public bool IsReady { get; private set; }

	public abstract bool DoInitialise();
	public abstract bool DoInitiatePurchase(SfPurchase item);
	public abstract bool DoInitiatePurchase(string purchaseId);
	public abstract string GetPurchasePrice(string purchaseId);
	public abstract string GetPurchaseTitle(string purchaseId);
	public abstract int GetPurchaseCount(SfPurchase item);
	public abstract int GetPurchaseCount(string purchaseId);
	public abstract bool DoRestoreTransactions();

	protected void OnBillerReady(enSfBillerResult result)
	{
		Debug.Log("Biller ready: " + result);
		IsReady = result != enSfBillerResult.CRITICAL_ERROR;
	}

	protected void OnPurchaseComplete(string purchaseId, string receipt)
	{
		onPurchaseComplete?.Invoke(purchaseId);
	}

	protected void OnPurchaseCancelled(string purchaseId)
	{
		onPurchaseCancelled?.Invoke(purchaseId);
	}

	protected void OnPurchaseFailed(string purchaseId)
	{
		onPurchaseFailed?.Invoke(purchaseId);
	}

	protected void OnPurchaseRefunded(string purchaseId)
	{
		Debug.Log("Purchase refunded: " + purchaseId);
	}

	protected void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored: " + success);
	}
}
