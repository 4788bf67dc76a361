/*
 * Describes a virtual good whose owned count is kept in PlayerPrefs, keyed by the game object's
 * name.
 */
using UnityEngine;

public class SfVirtualGood : MonoBehaviour
{
    public int initialQuantity = 0;
    public int maxQuantity = -1;
    public int vcUnitPrice = 0;
    public string title;
    public string description;
    public string gategory;

    public int type = 0;

    public bool disableTracking = false;

    public int GetQuantity()
    {
        // A missing key reads as 0, and objects with the same name share one count.
        return PlayerPrefs.GetInt("sf.vgq." + gameObject.name);
    }
}
