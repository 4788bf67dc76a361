/*
 * Writes the Unibill inventory file from the purchase list and returns a new Unibill biller
 * integration. Initialize writes the file before it creates the integration. BuildJsonFile picks
 * the Android billing platform from Sparrow's store and adds the settings fields, which
 * SfBillerConfig normally fills. It then adds one entry per purchase, built by PurchaseToDict, and
 * leaves currencies empty. The result is encoded with MiniJSON and written as UTF-8 to
 * unibillInventory.json.txt under persistentDataPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class SfUnibillConfig : MonoBehaviour {
    public string _IOS_SKU = "1";
    public string _GooglePlayPublicKey = "[Your Key]";
    public bool _useAmazonSandbox = true;
    public string _samsungAppsMode = "ALWAYS_SUCCEED";
    public string _samsungGroupID = string.Empty;
    public bool _useWP8MockingFramework = false;
    public bool _useW8MockingFramework = false;
    
    private Sparrow _sparrow;

    SfBillerIntegrationUnibill _biller = null;

    public SfBillerIntegrationUnibill Initialize ()
    {
        BuildJsonFile (SfLibBillerManager._purchases);
        _biller = new SfBillerIntegrationUnibill ();
        return _biller;
    }

    void BuildJsonFile (List<SfPurchase> items)
    {
        _sparrow = Sparrow.GetInstance ();
        string androidStore;
        // Every store other than GooglePlay and SamsungAppstore, including NokiaStore and
        // AndroidOther, is written as "AmazonAppstore".
        if(_sparrow.androidStore == Sparrow.AndroidStore.GooglePlay)
            androidStore = "GooglePlay";
        else if(_sparrow.androidStore == Sparrow.AndroidStore.SamsungAppstore)
            androidStore = "SamsungApps";
        else
            androidStore = "AmazonAppstore";

        Dictionary<string, object> config = new Dictionary<string, object>();
        Dictionary<string, object> purchasables = new Dictionary<string, object>();
        Dictionary<string, object> currencies = new Dictionary<string, object>();
        
        // Each key is added once to a fresh dictionary, so Add never meets a duplicate here.
        config.Add("iOSSKU", _IOS_SKU);
        config.Add("androidBillingPlatform", androidStore);
        config.Add("GooglePlayPublicKey", _GooglePlayPublicKey);
        config.Add("useAmazonSandbox", _useAmazonSandbox == true);

        config.Add("UseWP8MockingFramework", _useWP8MockingFramework == true);
        config.Add("useHostedConfig", false); // Boolean
        config.Add("hostedConfigUrl", null); // String
        config.Add("UseWin8_1Sandbox", _useW8MockingFramework == true);
        config.Add("samsungAppsMode", _samsungAppsMode);
        config.Add("samsungAppsItemGroupId", _samsungGroupID);
        
        foreach(SfPurchase item in items)
        {
            // Dictionary.Add throws if two purchases share an _id, and then no file is written.
            purchasables.Add (item._id, PurchaseToDict(item));
        }
        config.Add("purchasableItems", purchasables);
        
        config.Add("currencies", currencies);

        string json = Unibill.Impl.MiniJSON.jsonEncode(config);
        
        UnityEngine.Debug.Log(json);
        
        // WriteAllBytes replaces any existing file at this path.
        File.WriteAllBytes(Application.persistentDataPath + "/unibillInventory.json.txt", Encoding.UTF8.GetBytes(json));
    }
    
    /// <summary>
    /// Every platform key is always present. A platform gets its store id only when that purchase's
    /// override is set; otherwise its dictionary stays empty. Name and description both take the
    /// purchase's GameObject name.
    /// </summary>
    private Dictionary<string, object> PurchaseToDict (SfPurchase item) {
        Dictionary<string, object> purchase = new Dictionary<string, object>();

        Dictionary<string, object> platforms = new Dictionary<string, object>();
        Dictionary<string, object> google = new Dictionary<string, object>();
        Dictionary<string, object> amazon = new Dictionary<string, object>();
        Dictionary<string, object> samsung = new Dictionary<string, object>();
        Dictionary<string, object> ios = new Dictionary<string, object>();
        Dictionary<string, object> mac = new Dictionary<string, object>();
        Dictionary<string, object> wp8 = new Dictionary<string, object>();
        Dictionary<string, object> win = new Dictionary<string, object>();
        Dictionary<string, object> ue = new Dictionary<string, object>();

        
        purchase.Add ("@id", item._id);
        // A purchase with _consumable true becomes "Consumable"; any other purchase becomes
        // "NonConsumable".
        purchase.Add ("@purchaseType", (item._consumable?"Consumable":"NonConsumable"));
        purchase.Add ("name", item.gameObject.name);
        purchase.Add ("description", item.gameObject.name);

        // An overridden Google entry also gets a fixed local price of "1" and the locale "en_US".
        if (item._googlePlay._override) {
            google.Add ("GooglePlay.Id", item._googlePlay._id);
            google.Add ("priceInLocalCurrency", "1");
            google.Add ("defaultLocale", "en_US");
        }
        platforms.Add ("GooglePlay", google);
        
        if (item._amazonAppStore._override) amazon.Add ("AmazonAppstore.Id", item._amazonAppStore._id);
        platforms.Add ("AmazonAppstore", amazon);

        // The Samsung entry is always empty.
        platforms.Add ("SamsungApps", samsung);
        
        // An overridden Apple entry gets price tier "1" and an empty screenshot path.
        if (item._appleAppStore._override) {
			ios.Add ("AppleAppStore.Id", item._appleAppStore._id);
            ios.Add ("appleAppStorePriceTier", "1");
            ios.Add ("screenshotPath", string.Empty);
        }
        platforms.Add ("AppleAppStore", ios);
        
		if (item._macAppStore._override) mac.Add ("MacAppStore.Id", item._macAppStore._id);
        platforms.Add ("MacAppStore", mac);
        
		if (item._windowsPhone8AppStore._override) wp8.Add ("WindowPhone8.Id", item._windowsPhone8AppStore._id);
        platforms.Add ("WindowsPhone8", wp8);
        
        // Here "Windows8_1" names the store-id key inside the platform entry, and the same string
        // names the platform key.
        if (item._windowsAppStore._override) win.Add ("Windows8_1", item._windowsAppStore._id);
        // Vanilla windows (Windows Store 8.1)
        platforms.Add ("Windows8_1", win);
        
		// Unity editor
		platforms.Add ("UnityEditor", ue);
        
        purchase.Add ("platforms", platforms);
        
        return purchase;
    }
}
