/*
 * Static registry of ad integrations and ad placements, each keyed by its lower-cased name. A
 * placement is added from a "name=syntax" string, and the text after the first '=' is parsed by
 * SfLibAdPlacement. The onRequestPromo event of each added placement is relayed to the static
 * onRequestPromo event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SfLibAdPlacementManager 
{	
	static private Dictionary<string, SfLibAdPlacement> _adPlacements = new Dictionary<string, SfLibAdPlacement>();
	static private Dictionary<string, SfLibAdIntegration> _adIntegrations = new Dictionary<string,SfLibAdIntegration>();

	static public event Action onRequestPromo;

	static public void addAdIntegration (string iprov, SfLibAdIntegration integrator) {
		// Dictionary.Add throws on a duplicate key, so registering "Super" after "super" throws.
		_adIntegrations.Add (iprov.ToLower(), integrator);
	}
	
	static public SfLibAdIntegration getAdIntegrationProvider (string provider) {
		provider = provider.ToLower();
		SfLibAdIntegration ret;
		_adIntegrations.TryGetValue (provider, out ret);
		return ret;
	}

	// format: [name=provider?param&param=param&param&tp=$&rw=$&vgUid=$&vgAmount=$]
	static public bool addAdPlacement (string placementSyntax) {
		bool ret = false;
		if(placementSyntax!=null && placementSyntax.Length>0) {
			// The whole string is lower-cased, including the parameters, not only the name.
			placementSyntax = placementSyntax.ToLower();
			if(placementSyntax.Contains("=")) {
				// Splits only at the first '=': "menu=super?tp=1" gives "menu" and "super?tp=1".
				string[] tmpt = placementSyntax.Split (new[] { '=' }, 2);
				if(tmpt.Length > 1 && tmpt[0]!=null && tmpt[0].Length>0) {
					// check for changes...
					SfLibAdPlacement tmpPlacement = getAdPlacement (tmpt[0]);
					if(tmpPlacement!=null) {
						// An identical syntax returns false and leaves the existing placement as
						// it is; a different one replaces it.
						if(tmpPlacement.getCurrentSyntaxString()==tmpt[1]) return false;
						_adPlacements.Remove (tmpt[0]);
					}
					// add new
					SfLibAdPlacement tmp = new SfLibAdPlacement();
					tmp.initFromPlacementSyntax (tmpt[0],tmpt[1]);
					_adPlacements.Add (tmpt[0], tmp);
					tmp.onRequestPromo += OnRequestPromo;
					ret = true;
				}
			}
		}
		return ret;
	}

	static public SfLibAdPlacement getAdPlacement (string placement) {
		placement = placement.ToLower ();
		
		SfLibAdPlacement ret;
		_adPlacements.TryGetValue (placement, out ret);
		return ret;
	}

	static private void OnRequestPromo ()
	{
		// The event is null while it has no subscribers.
		if(onRequestPromo!=null) onRequestPromo ();
	}

}
