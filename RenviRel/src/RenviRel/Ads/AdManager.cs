/*
 * Runs the game-over and cross-promotion ads. On awake it sets the platform flags, reads an
 * optional UI-hide duration from PlayerPrefs, and instantiates the ad prefabs under the transform
 * returned for an "Ads" child. Showing the game-over ad first hides the GUI and menu for a short
 * time in a coroutine. Once the ad has initialized, it is shown, or cached if it cannot be shown
 * yet. UpdateManager re-enables the UI if it is still hidden more than a second after the planned
 * stop. Ad removal is stored as an int in PlayerPrefs and combined with the platform flag in
 * AdsEnabled.
 */
using ZalvaTor.Core.Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using RenviRel.Shop;

namespace RenviRel.Ads
{
	public class AdManager : Manager<AdManager>
	{
		private const int gameOverAdInterval = 4;
		private const string ppKeyUIHideTime = "sf_uihidetime";
		private const string ppKeyAdsRemoved = "ADS_REMOVED";

		private static bool mainMenuAdShown;
		private static int gameOverCount;
		private static bool isInitialized;

		private bool isInterstitialPending = false;

		#region Fields
		public static bool IsAdPending { get; set; }
		public delegate void AdActivityEventHandler();
		public event AdActivityEventHandler OnAdActivated;
		public event AdActivityEventHandler OnAdDeactivated;

		public SfAd AdGameOver;
		public SfAd AdMoreGames;
		/// <summary>
		/// Copy made from AdGameOver in InstantiateAds; ShowGameOverAd uses this copy, while
		/// StartAdCooldowns reads the prefab's placement.
		/// </summary>
		public SfAd adInstGameOver;
		public SfAd adInstMoreGames;
		/// <summary>
		/// Holds every instance made by InstantiateAd so DestroyAds can remove them; it is null
		/// after DestroyAds.
		/// </summary>
		private List<SfAd> adInstances;

		private Transform AdsRoot;
		private bool prevIsAdActive = false;
		/// <summary>
		/// Seconds the UI stays hidden around an ad; 0 turns hiding off, and InitializeSettings may
		/// replace it from PlayerPrefs.
		/// </summary>
		private float uiHideTime = 0.5f;
		/// <summary>
		/// Set when the hide coroutine starts; UpdateManager compares Time.time against it.
		/// </summary>
		private float uiHideStopTime;
		private Coroutine hideUICoroutine;
		private bool isHidingUI = false;
		#endregion

		#region Properties
		public bool AdsRemoved
		{
			// GetInt returns 0 for a missing key, so ads count as not removed until
			// SetAdsRemoved(true) stores 1.
			get { return PlayerPrefs.GetInt(ppKeyAdsRemoved) == 1; }
			set { SetAdsRemoved(value); }
		}
		public bool CrossPromotionsEnabled { get; private set; }
		/// <summary>
		/// Use this to enable or disable ads depending on the platform.
		/// </summary>
		public bool AdsEnabledForPlatform { get; set; }
		public bool AdsEnabled
		{
			// For example, platform enabled but ADS_REMOVED stored as 1 gives false.
			get { return AdsEnabledForPlatform && !AdsRemoved; }
		}
		#endregion

		#region Manager
		protected override void AwakeManager()
		{
			// Runs before the log and before any ad can hide the UI, so the platform flag and
			// uiHideTime are already set.
			InitializeSettings();
			Debug.Log("Ads " + (AdsEnabled ? "enabled" : "disabled") + ".");
			InstantiateAds();
		}

		protected override void UpdateManager()
		{
			// Re-activate UI after it was hidden and didn't reopen
			// (the coroutine crashed)
			if (Time.time > uiHideStopTime + 1.0f && isHidingUI)
			{
				Debug.LogWarning("The UI-hiding coroutine didn't respond. " +
					"Activating UI...");
				SetUIEnabled(true);

				if (hideUICoroutine != null)
				{
					StopCoroutine(hideUICoroutine);
					hideUICoroutine = null;
				}
			}
		}
		#endregion

		#region Caching
		/// <summary>
		/// Pre-caches an ad that will be displayed later.
		/// </summary>
		/// <param name="adPrefab"></param>
		/// <param name="cacheForAllProviders">Determines if only the currently selected network should cache the ad, or all networks.</param>
		public void CacheAd(SfAd adPrefab, bool cacheForAllProviders)
		{
			// Placements are looked up by the prefab's placement string; a missing one only logs a
			// warning.
			SfLibAdPlacement placement = SfLibAdPlacementManager.getAdPlacement(adPrefab.placement);
			if (placement == null)
			{
				Debug.LogWarning(string.Format("Couldn't cache ad \"{0}\" because " +
					"its placement could not be found. ", adPrefab.name));
				return;
			}

			// With all providers, each provider name is resolved to its integration and missing
			// integrations are skipped; otherwise only the placement's current integration caches.
			if (cacheForAllProviders)
			{
				foreach (SfLibAdPlacementProviderData provider in placement.GetAdProviders())
				{
					SfLibAdIntegration integration = SfLibAdPlacementManager.getAdIntegrationProvider(provider.getProviderName());
					if (integration != null)
					{
						integration.cacheAd(adPrefab.placement, adPrefab.adType, adPrefab.rewards, adPrefab.customRewards, string.Empty, 0);
					}
				}
			}
			else
			{
				SfLibAdIntegration integration = placement.getCurrentIntegrationProvider();
				if (integration != null)
				{
					integration.cacheAd(adPrefab.placement, adPrefab.adType, adPrefab.rewards, adPrefab.customRewards, string.Empty, 0);
				}
			}
		}
		#endregion

		#region Creation & destruction

		private void InstantiateAds()
		{
			AdsRoot = VerifyTransformChild(transform, "Ads");
			adInstances = new List<SfAd>();

			// Later show calls use these instances, not the prefabs.
			adInstGameOver = InstantiateAd(AdGameOver);
			adInstMoreGames = InstantiateAd(AdMoreGames);
			CreateRewardedAds();
		}

		private void CreateRewardedAds()
		{

		}

		private SfAd InstantiateAd(SfAd ad)
		{
			// Requires adInstances to exist, which InstantiateAds guarantees by creating the list
			// first.
			SfAd adInst = Instantiate(ad);
			adInst.transform.parent = AdsRoot;
			adInstances.Add(adInst);

			return adInst;
		}

		private void DestroyAds()
		{
			// A second call is a no-op because the list is nulled at the end.
			if (adInstances == null) return;

			for (int i = 0; i < adInstances.Count; i++)
			{
				SfAd ad = adInstances[i];

				if (ad != null)
				{
					Destroy(ad.gameObject);
				}
			}

			adInstances = null;
		}
		#endregion

		#region Displaying ads

		private void ShowAdWhenInitialized(SfAd ad)
		{
			// The UI is hidden whether the ad ends up shown or only cached.
			HideUIForAd();

			if (ad.HasInitialized)
			{
				OnAdInitialized(ad);
			}
			else
			{
				// A one-shot subscription, made once however often the ad is asked for;
				// WaitForAdInitialization unsubscribes itself so a later init does not show the ad again.
				ad.OnInit -= WaitForAdInitialization;
				ad.OnInit += WaitForAdInitialization;
			}
		}

		private void WaitForAdInitialization(SfAd ad)
		{
			// Unsubscribes before acting, so only the first OnInit after a request shows the ad.
			ad.OnInit -= WaitForAdInitialization;
			OnAdInitialized(ad);
		}

		private void OnAdInitialized(SfAd ad)
		{
			// If the ad cannot show yet, it is cached instead, so a later request can show it.
			if (ad.CanShowAd())
			{
				Debug.Log(string.Format("Showing ad \"{0}\"...", ad.placement));
				ad.ShowAd();
			}
			else
			{
				Debug.Log(string.Format("Caching ad \"{0}\"...", ad.placement));
				ad.CacheAd();
			}
		}

		public void ShowMoreGames()
		{
			// Not gated by AdsEnabled, so this runs even when ads are removed.
			if (!CrossPromotionsEnabled)
			{
				return;
			}

			adInstMoreGames.ShowAd();
		}

		public void ShowGameOverAd()
		{
			// Both checks come before HideUIForAd, so the UI is never hidden when no ad will be
			// requested.
			if (!AdsEnabled)
			{
				return;
			}

			if (adInstGameOver == null)
			{
				return;
			}

			ShowAdWhenInitialized(adInstGameOver);
		}

		#endregion

		#region Hiding UI

		[ContextMenu("Test hide UI")]
		private void HideUIForAd()
		{
			// With 0, isHidingUI stays false, so the UpdateManager watchdog never triggers.
			if (uiHideTime == 0.0f)
			{
				return;
			}

			// If the old one is still running, stop it
			if (hideUICoroutine != null)
			{
				Debug.Log("Stopping old UI-hide coroutine...");
				StopCoroutine(hideUICoroutine);
			}

			hideUICoroutine = StartCoroutine(UpdateHideUI(uiHideTime));
		}

		private IEnumerator UpdateHideUI(float duration)
		{
			// Recorded before the UI is disabled so the watchdog has a deadline as soon as
			// isHidingUI becomes true.
			uiHideStopTime = Time.time + duration;

			SetUIEnabled(false);
			yield return new WaitForSeconds(duration);
			SetUIEnabled(true);

			// Cleared so HideUIForAd and UpdateManager see that no hide is running.
			hideUICoroutine = null;
		}

		private void SetUIEnabled(bool enabled)
		{
			GuiManager guiManager = GuiManager.Instance;
			// Disabling the component stops its Update calls; IsGuiEnabled is also set for the
			// GUI's own checks.
			guiManager.enabled = enabled;
			guiManager.IsGuiEnabled = enabled;

			MenuManager menuManager = MenuManager.Instance;
			menuManager.enabled = enabled;

			isHidingUI = !enabled;
		}
		#endregion

		#region Misc
		public void StartAdCooldowns()
		{
			StartAdCooldown(AdGameOver);
		}

		public void StartAdCooldown(SfAd adPrefab)
		{
			// We do this so that we impose a global cooldown on all 
			// providers that the ad supports (applies when primary provider is outage for instance)

			try
			{
				// If the placement is missing, the loop throws, and the catch below logs only the
				// exception type.
				var placement = SfLibAdPlacementManager.getAdPlacement(adPrefab.placement);

				foreach (SfLibAdPlacementProviderData provider in placement.GetAdProviders())
				{
					if (provider == null)
						continue;

					// The truncating cast stores whole seconds since startup, so 12.7 becomes 12.
					provider._last_impression_time = (long)Time.realtimeSinceStartup;
				}

				Debug.Log(string.Format("Global ad cooldowns for placement \"{0}\" have been started.", adPrefab.placement));
			}
			catch (System.Exception ex)
			{
				Debug.LogError(string.Format("There was an exception of type \"{0}\" " +
						"when trying to start ad cooldowns.", ex.GetType().Name));
			}
		}
		#endregion

		#region Settings
		public void SetAdsRemoved(bool removed)
		{
			// Stored as 1 or 0 to match the getter's == 1 test.
			PlayerPrefs.SetInt(ppKeyAdsRemoved, removed ? 1 : 0);
			PlayerPrefs.Save();
		}

		private void InitializeSettings()
		{
			AdsEnabledForPlatform = true;
			CrossPromotionsEnabled = true;

			if (PlayerPrefs.HasKey(ppKeyUIHideTime))
			{
				string str = PlayerPrefs.GetString(ppKeyUIHideTime);
				// On a failed parse, TryParse sets uiHideTime to 0, which turns UI hiding off.
				float.TryParse(str, out uiHideTime);
			}
		}
		#endregion
	}
}
