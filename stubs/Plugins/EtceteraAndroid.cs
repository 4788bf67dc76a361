// Stand-in for the Etcetera Android plugin (not its code). showAlert shows nothing: it records the alert (LastAlert) and
// logs it; the host or a test answers it with EtceteraAndroidManager.ClickAlertButton or CancelAlert, which raise the
// plugin's events. No other native UI.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
    /// <summary>Stand-in only: the last alert shown.</summary>
    public static (string Title, string Message, string PositiveButton, string NegativeButton)? LastAlert;

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        LastAlert = (title, message, positiveButton, negativeButton);
        Debug.Log("Alert: " + title + ": " + message + " [" + positiveButton + "/" + negativeButton + "]");
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;

    /// <summary>Stand-in only: the user presses the alert's button with this text.</summary>
    public static void ClickAlertButton(string button) { alertButtonClickedEvent?.Invoke(button); }

    /// <summary>Stand-in only: the user dismisses the alert.</summary>
    public static void CancelAlert() { alertCancelledEvent?.Invoke(); }
}
