using System;
using System.Collections.Generic;

/// <summary>
/// An ad placement from its syntax: providers separated by ',', first choice first, each
/// "provider?param&amp;key=value..." (SfLibAdPlacementProviderData).
/// </summary>
public class SfLibAdPlacement
{
	public event Action onRequestPromo;

	string _syntax;
	readonly List<SfLibAdPlacementProviderData> _providers = new List<SfLibAdPlacementProviderData>();

	public void initFromPlacementSyntax(string name, string syntax)
	{
		_syntax = syntax;
		foreach (string provider in syntax.Split(','))
			_providers.Add(new SfLibAdPlacementProviderData(provider));
	}

	public string getCurrentSyntaxString()
	{
		return _syntax;
	}

	public List<SfLibAdPlacementProviderData> GetAdProviders()
	{
		return _providers;
	}

	/// <summary>The first provider that can serve an ad now (SfLibAdPlacementProviderData.IsAvailable); null if none.</summary>
	public SfLibAdPlacementProviderData GetCurrentProvider()
	{
		return _providers.Find(p => p.IsAvailable());
	}

	public SfLibAdIntegration getCurrentIntegrationProvider()
	{
		SfLibAdPlacementProviderData provider = GetCurrentProvider();
		return provider != null ? provider.GetIntegration() : null;
	}
}
