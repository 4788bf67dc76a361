using System;
using UnityEngine;

/// <summary>
/// One provider of a placement, "name?param&amp;key=value...", with the keys tp (SfAd.AdType), rw (SfAd.Rewards), vgUid,
/// vgAmount and cd (the cooldown after an impression, in whole seconds of Time.realtimeSinceStartup); other parameters
/// are ignored.
/// </summary>
public class SfLibAdPlacementProviderData
{
	public long _last_impression_time;
	public SfAd.AdType tp;
	public SfAd.Rewards rw;
	public string vgUid = string.Empty;
	public int vgAmount;
	public long cooldown;

	readonly string _name;

	public SfLibAdPlacementProviderData(string syntax)
	{
		string[] parts = syntax.Split('?');
		_name = parts[0];
		foreach (string param in parts.Length > 1 ? parts[1].Split('&') : new string[0])
		{
			string[] pair = param.Split('=');
			if (pair.Length != 2)
				continue;
			switch (pair[0].ToLower())
			{
				case "tp": Enum.TryParse(pair[1], true, out tp); break;
				case "rw": Enum.TryParse(pair[1], true, out rw); break;
				case "vguid": vgUid = pair[1]; break;
				case "vgamount": int.TryParse(pair[1], out vgAmount); break;
				case "cd": long.TryParse(pair[1], out cooldown); break;
			}
		}
		// The first ad is not held back by the cooldown.
		_last_impression_time = -cooldown;
	}

	public string getProviderName()
	{
		return _name;
	}

	public SfLibAdIntegration GetIntegration()
	{
		return SfLibAdPlacementManager.getAdIntegrationProvider(_name);
	}

	/// <summary>Its integration is registered, supports its ad kind, and the cooldown is over.</summary>
	public bool IsAvailable()
	{
		SfLibAdIntegration integration = GetIntegration();
		return integration != null && integration.checkSupport(tp, rw, SfAd.CustomRewards.None, vgUid, vgAmount)
			&& (long)Time.realtimeSinceStartup - _last_impression_time >= cooldown;
	}

	public bool CanShow(string placement, SfAd.AdType adType, SfAd.Rewards rewards, SfAd.CustomRewards customRewards)
	{
		return GetIntegration().canShowAd(placement, adType, rewards, customRewards, vgUid, vgAmount);
	}

	/// <summary>Shows the ad and starts the cooldown.</summary>
	public void Show(string placement, SfAd.AdType adType, SfAd.Rewards rewards, SfAd.CustomRewards customRewards)
	{
		_last_impression_time = (long)Time.realtimeSinceStartup;
		GetIntegration().showAd(placement, adType, rewards, customRewards, vgUid, vgAmount);
	}
}
