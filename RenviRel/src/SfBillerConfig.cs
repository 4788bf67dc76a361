/*
 * Picks and builds the billing integration for the current Android store setting. Initialize does
 * nothing and returns null unless a GameObject at "Sparrow/integrations" exists. When it does, the
 * store reported by Sparrow selects one of the per-store biller fields, and the Samsung mode enum
 * is turned into its name string. A new GameObject then gets either a Nokia or a Unibill config
 * component; the Unibill one is given the shared settings from this component. That component's
 * Initialize result is returned, and the new object is parented under the integrations object.
 */
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// SfBillerConfig
/// </summary>
public class SfBillerConfig : MonoBehaviour {
	
	public enum enBillers
	{
		NONE,
		UNIBILL,
		NOKIA
	}

    public SfBillerConfig.enBillers _googleBiller;
    public SfBillerConfig.enBillers _amazonBiller;
    public SfBillerConfig.enBillers _samsungBiller;
    public SfBillerConfig.enBillers _iosBiller;
    public SfBillerConfig.enBillers _winPhoneBiller;
    public SfBillerConfig.enBillers _win8Biller;
	public SfBillerConfig.enBillers _androidOtherBiller;
    public SfBillerConfig.enBillers _nokiaBiller;
    public SfBillerConfig.enBillers _editorBiller;
    
    public string _IOS_SKU = "1";
    public string _GooglePlayPublicKey = "[Your Key]";
    public bool _useAmazonSandbox = true;
    
    
	public enum SamsungAppsMode
	{
		ALWAYS_SUCCEED,
		ALWAYS_FAIL,
		PRODUCTION
	};
	
    public SfBillerConfig.SamsungAppsMode _samsungAppsMode = SamsungAppsMode.PRODUCTION;
    public string _samsungGroupID = string.Empty;
    
    public bool _useWP8MockingFramework = false;
    public bool _useW8MockingFramework = false;

    public SfLibBillerIntegration Initialize ()
    {
        SfLibBillerIntegration tmpBiller = null;
		GameObject go = null;
		GameObject sparrow = GameObject.Find ("Sparrow/integrations");
		if(sparrow != null) {
        	Debug.Log ("ANDROID BILLING!");

            SfBillerConfig.enBillers currentBiller ;
			// Any store value not listed here falls through to _editorBiller.
			switch(Sparrow.GetInstance().androidStore)
			{
			case Sparrow.AndroidStore.Amazon:
				currentBiller = _amazonBiller;
				break;
			case Sparrow.AndroidStore.GooglePlay:
				currentBiller = _googleBiller;
				break;
            case Sparrow.AndroidStore.NokiaStore:
                currentBiller = _nokiaBiller;
                break;
            case Sparrow.AndroidStore.AndroidOther:
                currentBiller = _androidOtherBiller;
                break;
			case Sparrow.AndroidStore.SamsungAppstore:
				currentBiller = _samsungBiller;
				break;
			default:
				currentBiller = _editorBiller;
				break;
			}
            Debug.Log ("BILLERNAME:" + currentBiller);

			// Each enum value maps to its own name, so ALWAYS_FAIL becomes "ALWAYS_FAIL" and is
			// written as samsungAppsMode in the Unibill inventory; a value outside the enum, such
			// as a cast integer, falls back to "PRODUCTION".
			string sasm = "PRODUCTION";
            switch(_samsungAppsMode)
            {
			case SamsungAppsMode.PRODUCTION: sasm = "PRODUCTION"; break;
			case SamsungAppsMode.ALWAYS_SUCCEED: sasm = "ALWAYS_SUCCEED"; break;
			case SamsungAppsMode.ALWAYS_FAIL: sasm = "ALWAYS_FAIL"; break;
            default: sasm = "PRODUCTION"; break;
            }

			switch(currentBiller)
			{
			case SfBillerConfig.enBillers.NOKIA:
				go = new GameObject();
				SfNokiaBillerConfig nb = go.AddComponent<SfNokiaBillerConfig>();
				tmpBiller = nb.Initialize ();
				break;

			case SfBillerConfig.enBillers.UNIBILL:
				go = new GameObject();
				SfUnibillConfig ub = go.AddComponent<SfUnibillConfig>();
				// These fields must be set before ub.Initialize, because that call writes the
				// inventory JSON from them straight away.
				ub._GooglePlayPublicKey = _GooglePlayPublicKey;
				ub._IOS_SKU = _IOS_SKU;
				
                ub._useAmazonSandbox = _useAmazonSandbox;
				ub._useWP8MockingFramework = _useWP8MockingFramework;
				ub._useW8MockingFramework = _useW8MockingFramework;
                
                ub._samsungAppsMode = sasm;
                ub._samsungGroupID = _samsungGroupID;
				
				tmpBiller = ub.Initialize ();
				break;
			}
			// go stays null when the chosen biller is NONE, so nothing is parented and the method
			// returns null.
			if(go != null) {
				Debug.Log ("Adding Biller integration");
				go.transform.parent = sparrow.transform;
			}
		}
        return tmpBiller;
    }
}
