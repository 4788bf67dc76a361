/*
 * Prepares the Nokia biller. Initialize first maps the purchases to Nokia store SKUs through
 * OpenIAB, then creates the SfBillerIntegrationNokia instance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using OnePF;
using UnityEngine;

[RequireComponent(typeof(OpenIABEventManager))]
public class SfNokiaBillerConfig : MonoBehaviour {

    SfBillerIntegrationNokia _biller = null;

    public SfBillerIntegrationNokia Initialize ()
    {
        MapSKU (SfLibBillerManager._purchases);
        _biller = new SfBillerIntegrationNokia ();
        return _biller;
    }

    void MapSKU (List<SfPurchase> items)
    {
        foreach (SfPurchase item in items) {
            // Only purchases with a Nokia override are mapped; the others keep their own _id.
            if(item._nokiaAppStore._override){
                OpenIAB.mapSku (item._id, OpenIAB_Android.STORE_NOKIA, item._nokiaAppStore._id);
            }
        }
    }
}
