using System;
using UnityEngine;

/// <summary>
/// An ad of a placement (SfLibAdPlacementManager). It is initialised once the placement has a provider that can serve
/// it, then caches itself through that provider's integration; it can show once cached.
/// </summary>
public class SfAd : MonoBehaviour
{
	public enum AdType
	{
		Interstitial,
		Video,
		MoreApps
	}

	public enum Rewards
	{
		None,
		Optional,
		Required
	}

	public enum CustomRewards
	{
		None,
		Optional,
		Required
	}

	public string placement;
	public AdType adType;
	public Rewards rewards;
	public CustomRewards customRewards;

	public event Action<SfAd> OnInit;

	bool _cached;

	public bool HasInitialized { get; private set; }

	void Awake()
	{
		SfLibAdIntegration.onCacheResult += CacheResult;
	}

	void OnDestroy()
	{
		SfLibAdIntegration.onCacheResult -= CacheResult;
	}

	void Update()
	{
		if (HasInitialized || Provider() == null)
			return;
		HasInitialized = true;
		OnInit?.Invoke(this);
		CacheAd();
	}

	public bool CanShowAd()
	{
		SfLibAdPlacementProviderData provider = Provider();
		return _cached && provider != null && provider.CanShow(placement, adType, rewards, customRewards);
	}

	/// <summary>Shows the cached ad; when none can show, it caches one instead.</summary>
	public void ShowAd()
	{
		if (!CanShowAd())
		{
			CacheAd();
			return;
		}
		_cached = false;
		Provider().Show(placement, adType, rewards, customRewards);
	}

	public void CacheAd()
	{
		SfLibAdPlacementProviderData provider = Provider();
		if (provider != null)
			provider.GetIntegration().cacheAd(placement, adType, rewards, customRewards, provider.vgUid, provider.vgAmount);
	}

	SfLibAdPlacementProviderData Provider()
	{
		SfLibAdPlacement adPlacement = SfLibAdPlacementManager.getAdPlacement(placement);
		return adPlacement != null ? adPlacement.GetCurrentProvider() : null;
	}

	void CacheResult(string cachedPlacement, bool cached)
	{
		if (string.Equals(cachedPlacement, placement, StringComparison.OrdinalIgnoreCase))
			_cached = cached;
	}
}
