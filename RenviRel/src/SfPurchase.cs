/*
 * Holds the setup of one purchasable item. At Start it swaps the generic _id for a store-specific
 * one when the Android store reported by the Sparrow instance has its override flag set.
 */
using UnityEngine;

public class SfPurchase : MonoBehaviour
{
    /// <summary>
    /// Pairs a flag with a replacement id; the id is used only when the flag is true.
    /// </summary>
    [System.Serializable]
    public class SfPurchaseOverrideID
    {
        public bool _override = false;
        public string _id;
    }

    public string _id;
    public bool _isCurrency = false;
    public string _virtualGoodId;
    public int _amount;
    public bool _consumable;

    public double trackingPrice;

    public SfPurchaseOverrideID _googlePlay = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _amazonAppStore = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _appleAppStore = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _macAppStore = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _windowsPhone8AppStore = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _windowsAppStore = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _nokiaAppStore = new SfPurchaseOverrideID();
    public SfPurchaseOverrideID _samsungAppStore = new SfPurchaseOverrideID();

    void Start()
    {
        // Sparrow.GetInstance() is dereferenced directly, so the instance must exist before this
        // Start runs. Example: Amazon, with _amazonAppStore._override true and its _id "b", sets
        // _id to "b"; any other store value keeps _id as it is.
        switch (Sparrow.GetInstance().androidStore)
        {
            case Sparrow.AndroidStore.SamsungAppstore:
                if (_samsungAppStore._override)
                {
                    _id = _samsungAppStore._id;
                    Debug.Log(_id +" "+_samsungAppStore._id);
                }
            
                break;
            case Sparrow.AndroidStore.Amazon:
                if (_amazonAppStore._override)
                    _id = _amazonAppStore._id;
            
                break;
            case Sparrow.AndroidStore.GooglePlay:
                if (_googlePlay._override)
                    _id = _googlePlay._id;
            
  
                break;            
        }
    }	
    void Update()
    {

    }
}
