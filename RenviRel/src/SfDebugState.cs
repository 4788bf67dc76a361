/*
 * Removes its own game object on the first frame: Start clears switchedOn before testing it, so
 * the Destroy call always runs and the serialized debug settings have no effect at run time.
 */
using UnityEngine;

public class SfDebugState : MonoBehaviour
{
    public bool debugClearSavedData = false;

    public int outCurrencyAmount = 0;
    public int outVgQuantity = 0;
    public float outTimeScale = 0.0f;

    public bool switchedOn = true;
    public bool debugConfigVc = true;
    public string debugConfigVgUid = string.Empty;
    private float debugConfigInterval = 2.0f;

    Sparrow _lc = null;
    SfVirtualGood _vg = null;
    string _vgcached = null;

    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
        //DONT SWITCH ON !

        switchedOn = false;
        
        if(!switchedOn) Destroy(gameObject);
    }

    void OnDestroy()
    {
    }
}
