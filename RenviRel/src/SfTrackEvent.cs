/*
 * Sends its named event to Sparrow, automatically on Start unless manuelTrack asks for explicit
 * Track calls.
 */
using UnityEngine;

public class SfTrackEvent : MonoBehaviour
{
    public string eventName;
    public bool manuelTrack = false;

    // Use this for initialization
    void Start()
    {
        if (!manuelTrack)
            Track();
    }

    public void Track()
    {
        // A null or empty name, or no Sparrow instance, sends nothing.
        if (eventName != null && eventName.Length > 0)
        {
            Sparrow sparrow = Sparrow.GetInstance();

            if (sparrow != null)
            {
                sparrow.TrackEvent(eventName);
            }
        }
    }
}
