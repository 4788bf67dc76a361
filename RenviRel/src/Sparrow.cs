using System;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;

/// <summary>
/// The SDK's scene object (root GameObject "Sparrow", kept across scenes). One frame after its Start it builds the biller
/// that the SfBillerConfig under it chooses, registers its ad placements and sends SfStart to the Sf configs under it.
/// Every purchase ends in exactly one of onPurchaseComplete, onPurchaseCancelled or onPurchaseFailed.
/// </summary>
public class Sparrow : MonoBehaviour
{
	/// <summary>The store this build is for; None has no case of its own and uses the editor settings.</summary>
	public enum AndroidStore
	{
		None,
		GooglePlay,
		Amazon,
		SamsungAppstore,
		NokiaStore,
		AndroidOther
	}

	const string MoreGamesPlacement = "moregames";

	static Sparrow _instance;

	public AndroidStore androidStore;
	public string appVersion = "1.0";
	/// <summary>Ad placements, each "name=provider?param&amp;key=value..." (SfLibAdPlacement).</summary>
	public string[] adPlacements = new string[0];

	public event Action<string> onPurchaseComplete;
	public event Action<string> onPurchaseCancelled;
	public event Action<string> onPurchaseFailed;

	SfLibBillerIntegration _biller;

	/// <summary>The scene's Sparrow, also before its Awake has run; null when there is none.</summary>
	public static Sparrow GetInstance()
	{
		if (_instance == null)
			_instance = FindObjectOfType<Sparrow>();
		return _instance;
	}

	void Start()
	{
		// A Sparrow that a later scene brings gives way to the one kept from the first.
		if (GetInstance() != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		StartCoroutine(StartSdk());
	}

	IEnumerator StartSdk()
	{
		// One frame later, so that every SfPurchase has taken its store's id in its Start.
		yield return null;
		SfLibBillerManager._purchases = new List<SfPurchase>(GetComponentsInChildren<SfPurchase>(true));
		SfBillerConfig billerConfig = GetComponentInChildren<SfBillerConfig>(true);
		_biller = billerConfig != null ? billerConfig.Initialize() : null;
		if (_biller != null)
		{
			_biller.onPurchaseComplete += PurchaseComplete;
			_biller.onPurchaseCancelled += id => onPurchaseCancelled?.Invoke(id);
			_biller.onPurchaseFailed += id => onPurchaseFailed?.Invoke(id);
			_biller.DoInitialise();
		}
		foreach (string placement in adPlacements)
			SfLibAdPlacementManager.addAdPlacement(placement);
		BroadcastMessage("SfStart", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Asks the biller for the purchase; without a ready biller it fails at once.</summary>
	public void InitiatePurchase(string purchaseId, bool fromPromo)
	{
		if (fromPromo)
			TrackEvent("promo-purchase");
		if (_biller == null || !_biller.IsReady || !_biller.DoInitiatePurchase(purchaseId))
			onPurchaseFailed?.Invoke(purchaseId);
	}

	public void PromoNotPurchased(bool fromPromo)
	{
		TrackEvent("promo-declined");
	}

	/// <summary>The store's price (empty without a biller); throws for an id the biller does not know.</summary>
	public string GetPurchasePrice(string purchaseId)
	{
		return _biller != null ? _biller.GetPurchasePrice(purchaseId) : string.Empty;
	}

	public string GetPurchaseTitle(string purchaseId)
	{
		return _biller != null ? _biller.GetPurchaseTitle(purchaseId) : string.Empty;
	}

	public string GetAppVersion()
	{
		return appVersion;
	}

	/// <summary>Quits the app, first showing the "moregames" placement's ad when asked and an ad can show.</summary>
	public void Quit(bool showMoreGames)
	{
		SfLibAdPlacement placement = showMoreGames ? SfLibAdPlacementManager.getAdPlacement(MoreGamesPlacement) : null;
		SfLibAdPlacementProviderData provider = placement != null ? placement.GetCurrentProvider() : null;
		if (provider != null && provider.CanShow(MoreGamesPlacement, provider.tp, provider.rw, SfAd.CustomRewards.None))
			provider.Show(MoreGamesPlacement, provider.tp, provider.rw, SfAd.CustomRewards.None);
		Application.Quit();
	}

	public void TrackEvent(string eventName)
	{
		GA_Wrapper.AddDesignEvent(eventName);
	}

	void PurchaseComplete(string purchaseId)
	{
		// A currency purchase credits its coins (SfpAPI), which the game's VC follows.
		SfPurchase purchase = SfLibBillerManager._purchases.Find(p => p._id == purchaseId);
		if (purchase != null && purchase._isCurrency)
			SfpAPI.AddCoins(purchase._amount);
		onPurchaseComplete?.Invoke(purchaseId);
	}
}
