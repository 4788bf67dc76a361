/*
 * Freezes game time while the dialog exists and restores it on destroy; confirm and cancel message
 * every scene hierarchy, then destroy the dialog, which runs the restore.
 */
using UnityEngine;

public class SfDialog : MonoBehaviour
{

    public bool freezeTime = true;

    private float currentTimescale;
    
    // Use this for initialization
    void Awake()
    {
        currentTimescale = Time.timeScale;
    }

    void OnDestroy()
    {
        if (freezeTime)
        {
            Time.timeScale = currentTimescale;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (freezeTime)
        {
            // Only a nonzero scale is kept, so OnDestroy restores the last scale other code set,
            // not zero.
            if (Time.timeScale != 0.0f)
                currentTimescale = Time.timeScale;
            Time.timeScale = 0.0f;
        }
    }

    void BroadcastMessage(string msg)
    {
        GameObject[] gos = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (GameObject go in gos)
        {
            if (go)
                if (go.transform.parent == null)
                    go.gameObject.BroadcastMessage(msg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void triggerOnSfDialogConfirm()
    {
        Debug.Log("triggerOnSfDialogConfirm");

        BroadcastMessage("OnSfDialogConfirm");

        Destroy(gameObject);
    }

    public virtual void triggerOnSfDialogCancel()
    {
        Debug.Log("triggerOnSfDialogCancel");

        BroadcastMessage("OnSfDialogCancel");

        Destroy(gameObject);
    }

}
