/*
 * Base class for an ad on one placement, limited by a minimum interval between shows. Subclasses
 * supply the SDK hooks for readiness, caching and showing. Show caches when nothing is cached,
 * shows when the interval has passed, and otherwise logs the time left. IsCaching blocks repeated
 * cache requests until the subclass reports the result through OnCachedFinished. Rewards reach
 * listeners through FireVCRewarded.
 */
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Ads
{
	public abstract class SimpleAd
	{
		private string placementID;
		private float interval;

		#region Public properties

		public delegate void RewardEventHandler(CurrencyType currencyType, int rewardedAmount);
		public event RewardEventHandler OnRewarded;

		public string PlacementID
		{
			get { return placementID; }
			set { SetPlacementID(value); }
		}
		public float LastShowTime { get; private set; }
		public float Interval 
		{
			get { return interval; }
			set { SetInterval(value); }
		}
		public bool IsCaching { get; protected set; }
		#endregion

		#region Constructor

		/// <summary>
		/// The interval is set first so LastShowTime starts at zero. Cache then calls the abstract
		/// IsProviderReady, which runs the subclass override before the subclass constructor body
		/// has run.
		/// </summary>
		public SimpleAd(string placementID)
		{
			SetInterval(0.0f);
			PlacementID = placementID;
			Cache();
		}
		#endregion

		#region SDK overrides
		public abstract bool IsProviderReady();
		protected abstract void SDK_ShowAd();
		protected abstract bool SDK_IsAdCached();
		protected abstract void SDK_CacheAd();
		#endregion

		#region Show, caching and interval checks
		public virtual void Show()
		{
			if (!IsProviderReady()) return;

			// Nothing is shown on this call when the ad is not cached; Show must be called again
			// after caching finishes.
			if (!IsCached())
			{
				Cache();
			}
			else if (IsReady())
			{
				// Stamped before the SDK call, so the interval counts from the request.
				LastShowTime = Time.realtimeSinceStartup;
				SDK_ShowAd();
			}
			else
			{
				Debug.Log("Show called for ad placement \"" + PlacementID + "\" " +
					"but the ad is not available yet. Time till available: " +
					GetTimeTillAvailable());
			}
		}

		public void Cache()
		{
			if (!IsProviderReady()) return;

			// Stays true until a subclass calls OnCachedFinished; without that call, Cache never
			// requests again.
			if (IsCaching)
			{
				return;
			}
			if (IsCached())
			{
				return;
			}

			IsCaching = true;
			SDK_CacheAd();
		}

		public bool IsCached()
		{
			if (!IsProviderReady()) return false;

			return SDK_IsAdCached();
		}

		/// <summary>
		/// Subclasses call this when the SDK reports the outcome; a failure also clears IsCaching,
		/// so Cache can retry.
		/// </summary>
		protected void OnCachedFinished(bool isAvailable)
		{
			IsCaching = false;

			if (isAvailable)
			{
				Debug.Log(string.Format("Finished caching ad \"{0}\".", PlacementID));
			}
			else
			{
				Debug.LogWarning(string.Format("Ad cache failed for ad \"{0}\".", PlacementID));
			}
		}

		protected virtual void SetPlacementID(string placementID)
		{
			this.placementID = placementID;
		}

		protected void FireVCRewarded(CurrencyType currencyType, int rewardedAmount)
		{
			if (OnRewarded != null)
			{
				OnRewarded.Invoke(currencyType, rewardedAmount);
			}
		}

		public bool IsReady()
		{
			// For example, with interval 30 and a show at 100 s, the ad is ready from 130 s if it
			// is cached.
			return GetTimeSinceLastShow() >= Interval && IsCached();
		}

		public float GetTimeSinceLastShow()
		{
			return Time.realtimeSinceStartup - LastShowTime;
		}

		public float GetTimeTillAvailable()
		{
			// With interval 30 and 10 s since the last show, this gives 20; the clamp keeps the
			// result between 0 and the interval.
			return Mathf.Clamp(interval - GetTimeSinceLastShow(), 0.0f, interval);
		}

		public void SetInterval(float interval)
		{
			this.interval = interval;
			// Before the first show, LastShowTime is put back by the new interval so that show is
			// not blocked, e.g. interval 30 puts it at -30; a later show's time stays.
			if (LastShowTime <= 0) LastShowTime = -this.interval;
		}
		#endregion
	}
}
