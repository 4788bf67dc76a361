using UnityEngine;

/// <summary>
/// Interstitial-only ad integration; the cache wait runs in SfSupersonicConfig and reports back
/// through internalAdAvail and internalAdFail.
/// </summary>
public class SfLibAdIntegrationSupersonic : SfLibAdIntegration
{
	private bool initReady = false;
	private SfSupersonicConfig _config;
	private float memAudioVolume = 1f;

	public void Init(string gameId, SfSupersonicConfig config) {
		Debug.Log ("SUPERSONIC INIT");
		_config = config;

		// add listener
		GameObject events = new GameObject();
		events.name = "SupersonicEvents";
		events.AddComponent<SupersonicEvents>();
		SupersonicEvents.onInterstitialInitSuccessEvent 	+= InterstitialInitSuccessEvent;
		SupersonicEvents.onInterstitialInitFailedEvent 		+= InterstitialInitFailedEvent;
		SupersonicEvents.onInterstitialReadyEvent 			+= InterstitialReadyEvent;
		SupersonicEvents.onInterstitialLoadFailedEvent 		+= InterstitialLoadFailedEvent;
		SupersonicEvents.onInterstitialShowSuccessEvent 	+= InterstitialShowSuccessEvent;
		SupersonicEvents.onInterstitialShowFailedEvent 		+= InterstitialShowFailEvent;
		SupersonicEvents.onInterstitialClickEvent 			+= InterstitialAdClickedEvent;
		SupersonicEvents.onInterstitialOpenEvent 			+= InterstitialAdOpenedEvent;
		SupersonicEvents.onInterstitialCloseEvent 			+= InterstitialAdClosedEvent;

		// init unityAgent
		Supersonic.Agent.start();
		// init interstitial
		Supersonic.Agent.initInterstitial (gameId, SystemInfo.deviceUniqueIdentifier);
	}

	public override string getName () {
		return "super";
	}

	/// <summary>
	/// Only plain interstitials are served, so a placement that requires a reward, a custom reward
	/// or MoreApps must use another integration.
	/// </summary>
	public override bool checkSupport(SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) {
		if(rw == SfAd.Rewards.Required) return false;
		if(customRw == SfAd.CustomRewards.Required) return false;
		if(tp == SfAd.AdType.MoreApps) return false;
		return true;
	}

	public override void cacheAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) {
		// Until the init-success event arrives, every cache request fails straight away rather
		// than queueing.
		if (!initReady) { 
			fireCacheFailed (placement);
			return; 
		}
			
		_config.CachSuperInterstitial (placement, this);
	}

	public override void showAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) {
		Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~  showAd...");
		// The game's volume is saved and muted while the interstitial shows;
		// InterstitialAdClosedEvent or InterstitialShowFailEvent puts it back.
		memAudioVolume = AudioListener.volume;
		AudioListener.volume = 0;
		Supersonic.Agent.showInterstitial ();
		// Show-done is reported right after the show call, without waiting for the show success or
		// show failure events.
		fireShowDone (placement);
	}

	public override bool canShowAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) {
		return true;
	}

	// rewards ...
	private void RewardedVideoInitSuccessEvent()
	{
	}

	//Invoked if initialisation failed, SupersonicError contains the reason for the failure
	private void RewardedVideoInitFailEvent(SupersonicError error)
	{
	}

	//Invoked when the RewardedVideo ad view has opened.
	//Your Activity will lose focus. Please avoid performing heavy 
	//tasks till the video ad will be closed.
	private void RewardedVideoAdOpenedEvent()
	{
	}

	//Invoked when the RewardedVideo ad view is about to be closed.
	//Your activity will now regain its focus.
	private void RewardedVideoAdClosedEvent()
	{
	}

	//Invoked when there is a change in the ad availability status.
	//@param - available - value will change to true when rewarded videos are available. 
	//You can then show the video by calling showRewardedVideo().
	//Value will change to false when no videos are available.
	private void VideoAvailabilityChangedEvent(bool available)
	{
	}

	//Invoked when the video ad starts playing. 
	private void VideoStartEvent()
	{
	}

	//Invoked when the video ad finishes plating. 
	private void VideoEndEvent()
	{
	}

	//Invoked when the user completed the video and should be rewarded.
	private void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
	{
	}

	// Notification from supersonic agent when initialisation succeeded.
	private void InterstitialInitSuccessEvent()
	{
		Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~SU INIT DONE!");
		// Setting this is the only thing that lets cacheAd pass its guard.
		initReady = true;
	}

	//Invoked if initialisation failed, SupersonicError contains the reason for the failure
	private void InterstitialInitFailedEvent(SupersonicError error)
	{
		Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~SU INIT FAILED!");
	}

	//Invoked when the Interstitial Ad View has opened.
	//Your Activity will lose focus. Please avoid performing heavy 
	//tasks till the video ad will be closed.
	private void InterstitialAdOpenedEvent()
	{
	}

	//Invoked when the end user clicked on the interstitial ad, for supported networks only.
	private void InterstitialAdClickedEvent()
	{
	}

	//Invoked when the Interstitial ad view is about to be closed.
	//Your activity will now regain its focus.
	private void InterstitialAdClosedEvent()
	{
		// Puts back the volume saved in showAd.
		AudioListener.volume = memAudioVolume;
	}

	// Invoked when the interstitial ad when an ad was successfully loaded.
	// After this callback the method isInterstitialReady() will return true.
	private void InterstitialReadyEvent()
	{
		Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ InterstitialReadyEvent");
		// This ends the wait loop in SfSupersonicConfig on its next one-second check.
		_config.adReceivedEvent = true;
	}

	//Invoked when the Interstitial ad attempt to load ad has failed.
	//@param SupersonicError - An object which represents the reason of loading failed
	private void InterstitialLoadFailedEvent(SupersonicError error)
	{
		Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ InterstitialLoadFailedEvent");
		Debug.Log ("~~ -> " + error.getDescription());
	}

	// Notification from supersonic agent when an interstitial was presented to the user.
	private void InterstitialShowSuccessEvent()
	{
	}

	// Notification from supersonic agent when an interstitial failed to show.
	//@param SupersonicError - if show failed you'll find here the error data
	private void InterstitialShowFailEvent(SupersonicError error)
	{
		// No close event follows, so the volume saved in showAd is put back here.
		AudioListener.volume = memAudioVolume;
	}


	public void internalAdAvail(string placement) {
		fireCache (placement);
	}

	public void internalAdFail(string placement) {
		fireCacheFailed (placement);
	}
}
