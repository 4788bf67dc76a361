/*
 * Shows a native Android yes/no alert through EtceteraAndroid and turns the answer into events.
 * The alert callbacks only set flags; Update sees a flag, blocks further answers and starts a
 * coroutine that waits half a second of real time. It then sends SfDialogConfirm or SfDialogCancel
 * to this GameObject, raises OnConfirm or OnCancel, and resets or destroys the dialog.
 * QuickShowDialogYesNo builds a temporary dialog object that shows at once and removes itself
 * after the answer.
 */
using UnityEngine;
using System.Collections;

public class SfStandardDialog : MonoBehaviour
{
    public enum DialogType
    {
        YesNo = 0,
    }

    /// <summary>
    /// Start shows the alert in Start and AppResume on every resume; otherwise ShowDialog must be
    /// called.
    /// </summary>
    public enum DialogShowMode
    {
        Manual,
        Start,
        OnClick,
        AppResume,
    }

    public delegate void DialogEvent();

    public event DialogEvent OnConfirm;
    public event DialogEvent OnCancel;

    public static void QuickShowDialogYesNo(string title, string description, string txtYes, string txtNo, DialogEvent confirmEvent, DialogEvent cancelEvent)
    {
        // AddComponent on this new object runs OnEnable at once, so the alert listeners are hooked
        // before ShowDialog.
        GameObject go = new GameObject("sf.temp.dialog");
        SfStandardDialog dialog = go.AddComponent<SfStandardDialog>();

        dialog.title = title;
        dialog.description = description;
        dialog.txtYes = txtYes;
        dialog.txtNo = txtNo;
        dialog.dialogType = DialogType.YesNo;
        dialog.destroyWhenDone = true;

        if(confirmEvent != null)
            dialog.OnConfirm += confirmEvent;
        if (cancelEvent != null)
            dialog.OnCancel += cancelEvent;

        dialog.ShowDialog();        
    }

    // ===========================================================================

    public DialogType dialogType = DialogType.YesNo;
    public DialogShowMode dialogShowMode = DialogShowMode.Manual;
    public string title;
    public string description;
    public bool destroyWhenDone = true;
    
    /// <summary>
    /// Set by the alert callbacks and consumed in Update; processSelection ignores further answers
    /// until SelectionDone.
    /// </summary>
    private bool fireConfirm = false;
    private bool fireCancel = false;
    private bool processSelection = false;
    /// <summary>
    /// Uses real time, so the delay still ends when Time.timeScale is 0.
    /// </summary>
    private float _timeToContinue = 0;

    // ===========================================================================

    public string txtYes = "Yes";
    public string txtNo = "No";

    // ===========================================================================

    void Start()
    {
        if (dialogShowMode == DialogShowMode.Start)
            ShowDialog();
    }

    void Update()
    {        
        if (!processSelection)
        { 
            // If both flags are set, confirm wins.
            if (fireConfirm)
            {
                processSelection = true;

                // waiting to prevent interracting with old dialog ( i.e ad )
                _timeToContinue = Time.realtimeSinceStartup + 0.5f;

                StartCoroutine(DoConfirm());
            }
            else if (fireCancel)
            {
                processSelection = true;
                _timeToContinue = Time.realtimeSinceStartup + 0.5f;

                StartCoroutine(DoCancel());
            }
        }
    }

    public void ShowDialog()
    {
        EtceteraAndroid.showAlert(title, description, txtYes, txtNo);
    }

    public void OnApplicationPause(bool pause)
    {
        // Shows when application is resumed.
        if (!pause)
        {
            if (dialogShowMode == DialogShowMode.AppResume)
                ShowDialog();
        }
    }

    void SelectionDone()
    {
        // A kept dialog is ready for its next answer.
        fireConfirm = fireCancel = processSelection = false;

        if (destroyWhenDone)
            Destroy(gameObject);
    }

    IEnumerator DoConfirm()
    {
        bool quit = false;

        while (!quit)
        {
            // Waits at least one frame even when the delay has already passed.
            yield return null;

            if (Time.realtimeSinceStartup >= _timeToContinue)
            {
                // DontRequireReceiver lets the message go to an object with no handler without
                // error.
                SendMessage("SfDialogConfirm", SendMessageOptions.DontRequireReceiver);

                if (OnConfirm != null)
                    OnConfirm();

                // With destroyWhenDone false the same dialog can take another answer later.
                SelectionDone();

                quit = true;
            }
        }
    }

    IEnumerator DoCancel()
    {
        bool quit = false;

        while (!quit)
        {
            yield return null;

            if (Time.realtimeSinceStartup >= _timeToContinue)
            {
                SendMessage("SfDialogCancel", SendMessageOptions.DontRequireReceiver);

                if (OnCancel != null)
                    OnCancel();

                SelectionDone();

                quit = true;
            }
        }
    }

    #region ALERT_BUTTON_CLICKED
    void OnEnable()
    {
        // The events are static, so every enabled dialog gets every alert's answer.
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;
    }

    void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;
    }

    void alertButtonClickedEvent(string clickedButton)
    {
        // Matches by button label; if txtYes equals txtNo, every press confirms.
        if (clickedButton == txtYes)
        {
            fireConfirm = true;
        }
        else if (clickedButton == txtNo)
        {
            fireCancel = true;
        }
    }

    void alertCancelledEvent()
    {
        // Dismissing the alert counts as a cancel.
        fireCancel = true;
    }
    #endregion
}
