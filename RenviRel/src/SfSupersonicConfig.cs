/*
 * Starts Supersonic ads and caches interstitials on request. SfStart reads the app id; if the
 * component is switched off or the id is empty, it destroys its GameObject. Otherwise it starts
 * the integration and registers it under "super". Each cache request runs as a coroutine that
 * reports the outcome through internalAdAvail or internalAdFail.
 */
using System.Collections;
using UnityEngine;

public class SfSupersonicConfig : MonoBehaviour {
	string _integrationName = "super";
	private string gameId;
	private string interstitialId;
	private bool isLoading = false;

	public bool switchedOn = true;

	[HideInInspector]
	public bool adReceivedEvent = false; 

	void SfStart () {
		// init ads
		gameId = SfLibUserData.GetConfig ("sf_supersonic_appid", string.Empty);
		if(!switchedOn || string.IsNullOrEmpty(gameId)) {
			Destroy (this.gameObject);
			return;
		}
		SfLibAdIntegrationSupersonic adp = new SfLibAdIntegrationSupersonic ();
		adp.Init (gameId, this);
		SfLibAdPlacementManager.addAdIntegration (_integrationName, adp);
	}

	public void CachSuperInterstitial (string placement, SfLibAdIntegrationSupersonic adp) {
		StartCoroutine(_CachSuperInterstitial(placement, adp));
	}

	IEnumerator _CachSuperInterstitial (string placement, SfLibAdIntegrationSupersonic adp) {
		// Only one load runs at a time; a request made while a load is in progress fails at once.
		if(isLoading) {
			Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ ad was loading...");
			adp.internalAdFail (placement);
		}
		else if(Supersonic.Agent.isInterstitialReady() == true) {
			Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ ad was already there...");
			adp.internalAdAvail (placement);
		}
		else {
			isLoading = true;
			// Cleared so that a ready event left over from an earlier load does not count for this
			// one.
			adReceivedEvent = false;
			Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ loading...");
			Supersonic.Agent.loadInterstitial ();
			bool waitingAd = true;
			// Up to 20 one-second waits: the loop ends when the flag is set, when the agent
			// reports an interstitial ready, or after the twentieth wait, when secCount reaches 0.
			int secCount = 20;
			while(adReceivedEvent == false && Supersonic.Agent.isInterstitialReady()==false && waitingAd == true) {
				yield return new WaitForSeconds(1);
				secCount--;
				if(secCount == 0) {
					waitingAd = false;
				}
			}
			isLoading = false;
			if(adReceivedEvent == true) {
				Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~  GOT IT (event)...");
				// Reset so that the next cache request starts from false.
				adReceivedEvent = false;
				adp.internalAdAvail (placement);
			}
			else if(Supersonic.Agent.isInterstitialReady()) {
				Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~  GOT IT...");
				adp.internalAdAvail (placement);
			}
			else {
				Debug.Log ("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~  NO AD FOUND...");
				adp.internalAdFail (placement);
			}
		}
	}
}
