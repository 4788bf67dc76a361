// Stand-in for the Supersonic ad SDK (not its code). start and initInterstitial succeed (the init-success event is raised);
// no interstitial is ever available: loadInterstitial raises the load-failed event, isInterstitialReady is false and
// showInterstitial shows nothing. Like the SDK's native side, it answers by sending messages to the GameObject named
// "SupersonicEvents" (onInterstitialInitSuccess, onInterstitialLoadFailed); a test may send onInterstitialClose or
// onInterstitialShowFailed the same way.
using System;
using UnityEngine;

public class Supersonic
{
    public static Supersonic Agent { get; } = new Supersonic();

    public void start()
    {
    }

    public void initInterstitial(string appKey, string userId)
    {
        Send("onInterstitialInitSuccess", string.Empty);
    }

    public void loadInterstitial()
    {
        Send("onInterstitialLoadFailed", "No ads to show");
    }

    public bool isInterstitialReady()
    {
        return false;
    }

    public void showInterstitial()
    {
    }

    static void Send(string message, string argument)
    {
        GameObject events = GameObject.Find("SupersonicEvents");
        if (events != null)
            events.SendMessage(message, argument);
    }
}

public class SupersonicEvents : MonoBehaviour
{
    public static event Action onInterstitialInitSuccessEvent;
    public static event Action<SupersonicError> onInterstitialInitFailedEvent;
    public static event Action onInterstitialReadyEvent;
    public static event Action<SupersonicError> onInterstitialLoadFailedEvent;
    public static event Action onInterstitialShowSuccessEvent;
    public static event Action<SupersonicError> onInterstitialShowFailedEvent;
    public static event Action onInterstitialClickEvent;
    public static event Action onInterstitialOpenEvent;
    public static event Action onInterstitialCloseEvent;

    // The messages the native side sends.
    public void onInterstitialInitSuccess(string empty) { onInterstitialInitSuccessEvent?.Invoke(); }
    public void onInterstitialLoadFailed(string description) { onInterstitialLoadFailedEvent?.Invoke(new SupersonicError(description)); }
    public void onInterstitialClose(string empty) { onInterstitialCloseEvent?.Invoke(); }
    public void onInterstitialShowFailed(string description) { onInterstitialShowFailedEvent?.Invoke(new SupersonicError(description)); }
}

public class SupersonicError
{
    readonly string description;

    public SupersonicError(string description)
    {
        this.description = description;
    }

    public string getDescription()
    {
        return description;
    }
}

public class SupersonicPlacement
{
}
