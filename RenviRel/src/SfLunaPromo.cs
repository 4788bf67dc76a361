/*
 * Runs a yes/no purchase promo that has its own camera. On shows or hides every child renderer and
 * collider plus the camera, and resets both buttons to their up look; Start hides it. While shown,
 * Update counts a button as clicked only when the mouse goes down and then up over that same
 * button: the press records the state and swaps in the down material, and the release acts on it.
 * Yes starts a Sparrow purchase of _purchaseID, no reports a declined promo, and either one hides
 * the promo.
 */
using UnityEngine;


public class SfLunaPromo : MonoBehaviour
{
    private enum enSTATES { UP, YES_DOWN, NO_DOWN }

    public string _promoID = null;
    public string _purchaseID = null;
    public GameObject _yes = null;
    public GameObject _no = null;
    public Material _yesUpMaterial;
    public Material _yesDownMaterial;
    public Material _noUpMaterial;
    public Material _noDownMaterial;

    bool _on = false;
    enSTATES _state;
	
    public void On(bool on)
    {
        // Passing true also includes inactive children, so their renderers and colliders are
        // switched as well.
        Renderer[] renderers = this.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in renderers)
            r.enabled = on;

        Collider[] colliders = this.GetComponentsInChildren<Collider>(true);

        foreach (Collider c in colliders)
            c.enabled = on;

        _on = on;
        // A Camera on this same object is required; Update also uses it to cast the click rays.
        this.GetComponent<Camera>().enabled = on;

        if (on)
        {
            _state = enSTATES.UP;
            // A button whose up material is set must also be assigned, since _yes and _no are not
            // null-checked here.
            if (_yesUpMaterial != null)
            {
                _yes.GetComponent<Renderer>().material = _yesUpMaterial;
            }
            
            if (_noUpMaterial != null)
            {
                _no.GetComponent<Renderer>().material = _noUpMaterial;
            }
        }
    }

    void Start()
    {
        On(false);
    }

    void Update()
    {
        if (_on && _yes != null && _no != null)
        {
            Ray ray;
            if (Input.GetMouseButtonUp(0))
            {
                ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit))
                {
                    // Example: pressing on yes and releasing on no leaves YES_DOWN with a hit on
                    // _no, so neither branch fires and the click is dropped.
                    if (hit.transform.gameObject == _yes && _state == enSTATES.YES_DOWN)
                    {
                        
                        Sparrow sparrow = Sparrow.GetInstance();
                        if (sparrow != null)
                            sparrow.InitiatePurchase(_purchaseID, true);

                        On(false);
                    }
                    else if (hit.transform.gameObject == _no && _state == enSTATES.NO_DOWN)
                    {
                        
                        Sparrow sparrow = Sparrow.GetInstance();
                        if (sparrow != null)
                            sparrow.PromoNotPurchased(true);

                        On(false);
                    }
                }

                // Every release, hit or miss, clears the press, so the next click must begin with
                // a new press.
                _state = enSTATES.UP;

                if (_yesUpMaterial != null)
                {
                    _yes.GetComponent<Renderer>().material = _yesUpMaterial;
                }

                if (_noUpMaterial != null)
                {
                    _no.GetComponent<Renderer>().material = _noUpMaterial;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

                RaycastHit hit = new RaycastHit();

                if(Physics.Raycast(ray, out hit))
                {
                    if(hit.transform.gameObject == _yes)
                    {
                        _state = enSTATES.YES_DOWN;

                        if (_yesDownMaterial != null)
                        {
                            _yes.GetComponent<Renderer>().material = _yesDownMaterial;
                        }

                    }
                    else if (hit.transform.gameObject == _no)
                    {
                        _state = enSTATES.NO_DOWN;

                        if (_noDownMaterial != null)
                        {
                            _no.GetComponent<Renderer>().material = _noDownMaterial;
                        }
                    }
                }
            }
        }
    }
}
