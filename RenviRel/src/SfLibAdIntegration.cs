using System;
using UnityEngine;

/// <summary>
/// An ad network's adapter, registered by name with SfLibAdPlacementManager.addAdIntegration. The subclass reports its
/// cache results through fireCache/fireCacheFailed, which raise onCacheResult (possibly inside cacheAd itself).
/// </summary>
public abstract class SfLibAdIntegration
{
	/// <summary>The placement's name as given to cacheAd, and whether an ad is now cached for it.</summary>
	public static event Action<string, bool> onCacheResult;

	public abstract string getName();
	public abstract bool checkSupport(SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);
	public abstract void cacheAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);
	public abstract void showAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);
	public abstract bool canShowAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);

	protected void fireCache(string placement)
	{
		onCacheResult?.Invoke(placement, true);
	}

	protected void fireCacheFailed(string placement)
	{
		onCacheResult?.Invoke(placement, false);
	}

	protected void fireShowDone(string placement)
	{
		Debug.Log("Ad shown: " + placement);
	}
}
