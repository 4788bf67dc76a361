/*
 * Runs the in-game shop as a singleton manager. At startup it indexes shop products, Sparrow store
 * products and currency plates. It charges the player profile for shop purchases, records each
 * purchase per owner, and tracks purchases whose paywall timer is still running. Shop purchases
 * flow from Purchase to PurchaseNoCharge to CachePurchaseInformation, which stores the record in
 * the owner's OwnerPurchaseHistory and, while its paywall is active, in activePaywalls;
 * UpdateManager ticks those paywalls every PaywallTrackingInterval and raises OnPaywallRemoved as
 * each ends. Store purchases start through Sparrow, whose three result handlers restore user
 * control, notify the VirtualProduct and raise the matching event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalvaTor.Core.Managers;
using RenviRel.Shop.Gui;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Shop.VirtualProducts;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using GameAnalyticsSDK.Wrapper;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui;
using RenviRel.Management.Statistics;
using RenviRel.Ads;

namespace RenviRel.Shop
{
    /// <summary>
    /// Manages the in-game shop. Provides interface for interacting with the ShopProducts and the VirtualCurrency. It also
    /// handles paywall events.
    /// </summary>
	public class ShopManager : Manager<ShopManager>
	{
        #region Variables

        #region Player prefs keys
        protected const string ppKeyPrefix = "SHOP";

        protected const string ppKeySegPurchaseInformation = "PURCHASEINFO";
        #endregion

        #region Virtual products variables
        /// <summary>
        /// Must be assigned before AwakeManager runs, which reads its Products to build the ID
        /// lookup that the three Sparrow result handlers use to find the bought product.
        /// </summary>
        public RenviRel.Shop.VirtualProducts.VirtualProductDatabase VirtualProductDatabase;

        /// <summary>
        /// Dictionary of virtual products grouped by their IDs. Cached from virtualProductDatabase
        /// on initialization.
        /// </summary>
        private Dictionary<string, VirtualProduct> virtualProductsByID;
        #endregion

        #region Shop variables
        /// <summary>
        /// Main product list; if it is null, CacheShopProductsByID logs a warning and leaves the
        /// lookup empty, so HasProduct is false for every ID, trailer products included.
        /// </summary>
        public ShopProductDatabase ProductDatabase;
        /// <summary>
        /// Merged into the same ID lookup after ProductDatabase, so a trailer product sharing an ID
        /// with a main product replaces it.
        /// </summary>
        public ShopProductDatabase TrailerProductDatabase;


        /// <summary>
        /// Dictionary of shop products grouped by their IDs. Cached from _shopProductDatabase
        /// on initialization.
        /// </summary>
        private Dictionary<string, ShopProduct> productsByID;
		
		/// <summary>
		/// Per-owner purchase cache keyed by owner ID, filled lazily by CachePurchaseInformation;
		/// an owner missing here may still have purchases, since IsPurchased also checks
		/// PlayerPrefs.
		/// </summary>
		private Dictionary<string, OwnerPurchaseHistory> ownerPurchaseHistoryByID;

        /// <summary>
        /// Seconds accumulated since the last paywall tick; reset to zero, not reduced by the
        /// interval, when a tick runs.
        /// </summary>
        private float currentTrackingTime;

		/// <summary>
		/// Purchases whose paywall was active when they were cached; only these are ticked by
		/// UpdatePaywalls, so a record saved in an earlier session is tracked only after
		/// GetPurchaseInformation loads and caches it.
		/// </summary>
		private List<PurchaseInformation> activePaywalls;

		/// <summary>
		/// Reused scratch list so expired paywalls leave activePaywalls only after the loop that
		/// walks it by index; emptied at the end of every tick that used it.
		/// </summary>
		private List<PurchaseInformation> inactivePaywallRemovalBuffer;
        #endregion

        #region Event vars
		/// <summary>
		/// Raised from UpdatePaywalls once for each purchase whose paywall has just ended, while
		/// that purchase is still in activePaywalls.
		/// </summary>
		public event PaywallEventHandler OnPaywallRemoved;

		public delegate void PaywallEventHandler(PurchaseInformation purchaseInfo);

        /// <summary>
        /// Raised only after the VirtualProduct's own OnPurchaseCompleted has run, so subscribers
        /// see its effects on the profile and ads.
        /// </summary>
        public event InAppPurchaseEventHandler OnInAppPurchaseCompleted;

        public event InAppPurchaseEventHandler OnInAppPurchaseCancelled;

        public event InAppPurchaseEventHandler OnInAppPurchaseFailed;

        public delegate void InAppPurchaseEventHandler(VirtualProduct virtualProduct);
        #endregion

        #region Currencies
        public string VCName = "diamond";
        public string VCNamePlural = "diamonds";
        /// <summary>
        /// Unity Color takes components from 0 to 1, so each channel is written as a 0–255 value
        /// divided by 255.
        /// </summary>
        public Color VCColor = new Color(101.0f / 255f, 121.0f / 255f, 245.0f / 255f);

        public string CoinsName = "coin";
        public string CoinsNamePlural = "coins";
        public Color CoinsColor = Color.yellow;

        /// <summary>
        /// Indexed by CurrencyType in CacheCurrencyPlates; if two plates share a type, the later
        /// one in this array is the one returned.
        /// </summary>
        public CurrencyPlate[] CurrencyPlates;
        private Dictionary<CurrencyType, CurrencyPlate> currencyPlatesByCurrencyType;

        #endregion

        /// <summary>
        /// Seconds between paywall timer updates; with the default 1.0 at 60 frames per second, a
        /// tick runs about once every 60 frames.
        /// </summary>
        public float PaywallTrackingInterval = 1.0f;

        public bool ShowDebug = false;
        #endregion

        #region Methods

        #region Init

        /// <summary>
        /// Called on Manager intialization. Initializes the manager and other Manager bindings.
        /// </summary>
        protected override void AwakeManager()
		{
			// The collections are created before the caches and Sparrow hooks, so lookups and
			// callbacks never find a null dictionary.
			ownerPurchaseHistoryByID = new Dictionary<string, OwnerPurchaseHistory>();
			activePaywalls = new List<PurchaseInformation>();
			inactivePaywallRemovalBuffer = new List<PurchaseInformation>();
			CacheShopProductsByID();
            CacheCurrencyPlates();

            virtualProductsByID = new Dictionary<string, VirtualProduct>();
            // Indexer assignment lets a later entry with the same ID overwrite an earlier one, so
            // GetVirtualProduct returns the last duplicate in the database.
            for (int i = 0; i < VirtualProductDatabase.Products.Count; i++)
            {
                VirtualProduct product = VirtualProductDatabase.Products[i];
                this.virtualProductsByID[product.ID] = product;
            }

            // Handlers are attached only if a Sparrow instance exists when the manager awakes;
            // nothing here attaches them later.
            Sparrow sparrow = Sparrow.GetInstance();
            if (sparrow != null)
            {
                sparrow.onPurchaseComplete += this.Sparrow_OnPurchaseCompleted;
                sparrow.onPurchaseCancelled += this.Sparrow_OnPurchaseCancelled;
                sparrow.onPurchaseFailed += this.Sparrow_OnPurchaseFailed;
            }
		}

        protected override void UpdateManager()
        {
            this.UpdatePaywalls();
        }

        /// <summary>
        /// Updates the paywall timers and paywall information
        /// </summary>
        private void UpdatePaywalls()
        {
            //Only update when we pass the tracking interval
            if ((this.currentTrackingTime += Time.deltaTime) < this.PaywallTrackingInterval)
            {
                return;
            }
            // Resetting to zero drops any overshoot: reaching 1.02 seconds with a 1.0 interval
            // starts the next wait from 0, not from 0.02.
            this.currentTrackingTime = 0;

            for (int i = 0; i < this.activePaywalls.Count; i++)
            {
                PurchaseInformation purchaseInfo = this.activePaywalls[i];
                //Update the paywall timer.
                purchaseInfo.UpdatePaywallTimer();

                // Read right after UpdatePaywallTimer, so the state reflects this tick's update.
                if (purchaseInfo.HasActivePaywall == false)
                {
                    // Queued instead of removed here, because removing inside this index loop
                    // would shift the later items and skip the next one.
                    this.inactivePaywallRemovalBuffer.Add(purchaseInfo);

                    //Trigger the PaywallRemoved event
                    if (this.OnPaywallRemoved != null)
                    {
                        // Handlers run while the purchase is still in activePaywalls; it is taken
                        // out only after the loop ends.
                        this.OnPaywallRemoved(purchaseInfo);
                    }
                }
            }

            if (this.inactivePaywallRemovalBuffer.Count > 0)
            {
                //Remove any inactive paywalls
                for (int i = 0; i < this.inactivePaywallRemovalBuffer.Count; i++)
                {
                    PurchaseInformation purchaseInfo = this.inactivePaywallRemovalBuffer[i];
                    this.activePaywalls.Remove(purchaseInfo);
                }

                // Cleared so the same records are not removed again on the next tick.
                this.inactivePaywallRemovalBuffer.Clear();
            }
        }

		/// <summary>
		/// Creates a lookup dictionary of products by their ID.
		/// </summary>
		private void CacheShopProductsByID()
		{
			// Created before the null check so HasProduct and GetProductByID still answer false
			// and null when no database is set.
			productsByID = new Dictionary<string, ShopProduct>();

			if(ProductDatabase == null)
			{
				Debug.LogWarning("No ShopProductDatabase provided. Please provide one.");
				return;
			}

			List<ShopProduct> products = ProductDatabase.Products;

			for (int i = 0; i < products.Count; i++)
			{
                ShopProduct product = products[i];
                // Indexer assignment instead of Add, so a duplicate ID replaces the earlier
                // product rather than throwing.
                productsByID[product.ID] = product;
			}

            List<ShopProduct> trailerProducts = TrailerProductDatabase.Products;

            for (int i = 0; i < trailerProducts.Count; i++)
            {
                ShopProduct product = trailerProducts[i];
                productsByID[product.ID] = product;
            }
        }

        /// <summary>
        /// Creates a lookup table of player plates by curreny type.
        /// </summary>
        private void CacheCurrencyPlates()
        {
            currencyPlatesByCurrencyType = new Dictionary<CurrencyType, CurrencyPlate>();
            for (int i = 0; i < CurrencyPlates.Length; i++)
            {
                CurrencyPlate plate = CurrencyPlates[i];
                // A duplicate only logs a warning; the assignment below still replaces the earlier
                // plate with this one.
                if(currencyPlatesByCurrencyType.ContainsKey(plate.CurrencyType))
                {
                    Debug.LogWarning("CurrencyPlate \"" + plate.name + "\" has the same CurrencyType (\"" + plate.CurrencyType + "\") as a previously registered CurrencyPlate.");
                }

                currencyPlatesByCurrencyType[plate.CurrencyType] = plate;
            }
        }

        /// <summary>
        /// Returns the CurrencyPlate which represents the given CurrencyType.
        /// </summary>
        /// <param name="currencyType"></param>
        /// <returns></returns>
        public CurrencyPlate GetCurrencyPlate(CurrencyType currencyType)
        {
            CurrencyPlate currencyPlate;
            // A currency type with no registered plate gives null.
            if(this.currencyPlatesByCurrencyType.TryGetValue(currencyType, out currencyPlate))
            {
                return currencyPlate;
            }

            return null;
        }
        #endregion

        #region Current currency
        public string GetCurrencyName(CurrencyType type)
        {
            // Any type other than VC gets a fixed word here, not the CoinsName or CoinsNamePlural
            // fields; the plural method below follows the same rule.
            return type == CurrencyType.VC ? this.VCName : "dollar";
        }

        public string GetCurrencyNamePlural(CurrencyType type)
        {
            return type == CurrencyType.VC ? this.VCNamePlural : "funds";
        }
        #endregion

        #region Shop products interface

        /// <summary>
		/// If the product with the given ID is available in the shop.
		/// </summary>
		/// <param name="productID">Product ID</param>
		/// <returns>Whether or not the product is available for purchase.</returns>
		public bool HasProduct(string productID)
		{
			// Valid only after AwakeManager has built the lookup; a null ID makes the dictionary
			// throw instead of returning false.
			return productsByID.ContainsKey(productID);
		}

        /// <summary>
		/// Returns the product with the given ID, or null if it is not in the shop.
		/// </summary>
		/// <param name="productID">Product ID</param>
		/// <returns>The product, or null if not found.</returns>
		public ShopProduct GetProductByID(string productID)
		{
			if(!HasProduct(productID))
			{
				return null;
			}

			return productsByID[productID];
		}
        #endregion

        #region Purchasing
        public bool IsBillingEnabled()
        {
            // Returns true in every case; no store or platform state is checked.
            return true;
        }

        /// <summary>
        /// Purchases the given product for the given owner ID and currency type, given the player has the sufficient amount.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="ownerID"></param>
        /// <param name="currencyType"></param>
        public bool Purchase(ShopProduct product, string ownerID, CurrencyType currencyType)
        {
            // The profile is read once and charged in place; it is saved only on the success path,
            // after the deduction.
            PlayerProfile pp = PlayerProfile.Instance;
            // Only Dollars is tested by name; every other currency type is charged through the VC
            // branch.
            if (currencyType == CurrencyType.Dollars)
            {
                // Too little money returns false before anything changes, so nothing is saved or
                // recorded. Example: 250 dollars against a price of 300 returns false, while 500
                // leaves 200 and the purchase continues.
                if (pp.Dollars < product.PriceDollars)
                {
                    return false;
                }
                else
                {
                    pp.Dollars -= product.PriceDollars;

                    // The analytics category is chosen by substring with TRAILER tested first, so
                    // an ID like TRUCK_TRAILER_2 is logged as trailer and an ID with neither word
                    // as upgrade.
                    if (product.ID.Contains("TRAILER"))
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "CASH", product.PriceDollars, "trailer", product.ID);
                    }
                    else if (product.ID.Contains("TRUCK"))
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "CASH", product.PriceDollars, "truck", product.ID);
                    }
                    else
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "CASH", product.PriceDollars, "upgrade", product.ID);
                    }
                }
            }
            else
            {
                // Same affordability check and category choice for VC, except that here the
                // analytics event is sent before the balance is reduced.
                if (pp.VCAmount < product.PriceVC)
                {
                    return false;
                }
                else
                {
                    if (product.ID.Contains("TRAILER"))
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "DIAMONDS", product.PriceVC, "trailer", product.ID);
                    }
                    else if (product.ID.Contains("TRUCK"))
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "DIAMONDS", product.PriceVC, "truck", product.ID);
                    }
                    else
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "DIAMONDS", product.PriceVC, "upgrade", product.ID);
                    }
                    pp.VCAmount -= product.PriceVC;
                }
            }

            // One save after either deduction stores the new balance before the purchase record is
            // created.
            pp.Save();

            // The returned PurchaseInformation is not kept; callers that need it use
            // GetPurchaseInformation afterwards.
            this.PurchaseNoCharge(product, ownerID);

            return true;
        }

        /// <summary>
        /// Records a purchase without checking or touching any balance, leaving the paywall in
        /// place.
        /// </summary>
        public PurchaseInformation PurchaseNoCharge(ShopProduct product, string ownerID)
        {
            return this.PurchaseNoCharge(product, ownerID, false);
        }

        public PurchaseInformation PurchaseNoCharge(ShopProduct product, string ownerID, bool avertPaywall)
        {
            // Each call builds a new record, even when the owner already bought this product.
            PurchaseInformation purchaseInfo = new PurchaseInformation(product, ownerID);
            // Set before Save so the averted flag is part of what Save writes.
            purchaseInfo.PaywallAverted = avertPaywall;
            purchaseInfo.Save();

            // Caching is what puts a purchase with a running paywall into activePaywalls, so its
            // timer starts ticking in UpdatePaywalls.
            this.CachePurchaseInformation(ownerID, purchaseInfo);

            return purchaseInfo;
        }

        /// <summary>
        /// Returns whether or not the player can afford the given product using the specified Currency.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="currencyType"></param>
        /// <returns></returns>
        public bool CanPlayerAfford(ShopProduct product, CurrencyType currencyType)
        {
            PlayerProfile pp = PlayerProfile.Instance;
            if (currencyType == CurrencyType.Dollars)
            {
                return pp.Dollars >= product.PriceDollars;
            }
            else if(currencyType == CurrencyType.VC)
            {
                return pp.VCAmount >= product.PriceVC;
            }

            // Currency types other than Dollars and VC return false.
            return false;
        }
        #endregion

        #region Purchase history

        /// <summary>
		/// Returns the a PurchaseInformation structure for the given product and owner.
		/// </summary>
		/// <param name="shopProduct">The product.</param>
		/// <param name="ownerID">ID of the product's owner.</param>
		/// <returns>PurchaseInformation</returns>
		public PurchaseInformation GetPurchaseInformation(ShopProduct shopProduct, string ownerID)
		{
			// Returns null for a product the owner has not bought, judged by the cache or the
			// PlayerPrefs key.
			if(!this.IsPurchased(shopProduct, ownerID))
			{
				return null;
			}

			PurchaseInformation purchaseInfo = GetCachedPurchaseInformation(shopProduct, ownerID);

			//If the cached purchase info structure exists, return it.
            if (purchaseInfo != null)
            {
                return purchaseInfo;
            }

            //Otherwise, load it from PlayerPrefs.
            PurchaseInformation purchaseInfoLoaded = PurchaseInformation.LoadFromPlayerPrefs(shopProduct, ownerID);

			// Caching the loaded record adds it to activePaywalls if its paywall is still running,
			// which is how paywalls from earlier sessions start being tracked again.
			this.CachePurchaseInformation(ownerID, purchaseInfoLoaded);

            //Return the loaded product.
		    return purchaseInfoLoaded;
		}

		/// <summary>
		/// Returns whether or not the product has been purchased or not by the owner.
		/// </summary>
		/// <param name="shopProduct">Product checked for purchase.</param>
		/// <param name="ownerID"></param>
		/// <returns></returns>
		public bool IsPurchased(ShopProduct shopProduct, string ownerID)
		{
			// The cache is checked first; a miss falls through to PlayerPrefs, so purchases saved
			// earlier count even before they are cached.
			if(this.ownerPurchaseHistoryByID.ContainsKey(ownerID))
			{
				OwnerPurchaseHistory purchaseInfo = this.ownerPurchaseHistoryByID[ownerID];
				if(purchaseInfo.HasPurchaseInformation(shopProduct))
				{
					return true;
				}
			}

            string key = this.GetPlayerPrefsPurchaseInfoKey(shopProduct, ownerID);
            // Only whether the key exists matters; its stored value is not read here.
            return PlayerPrefs.HasKey(key);
		}

		/// <summary>
		/// Returns whether or not the product is available for the owner.
		/// E.g. Not locked behind a paywall.
		/// </summary>
		/// <param name="product"></param>
		/// <param name="ownerID"></param>
		/// <returns></returns>
		public bool IsAvailable(ShopProduct product, string ownerID)
		{
			if(!this.IsPurchased(product, ownerID))
			{
				return false;
			}

			// A product without a paywall is available as soon as it is bought, without loading
			// its record.
			if(!product.HasPaywall)
			{
				return true;
			}

			PurchaseInformation purchaseInformation = this.GetPurchaseInformation(product, ownerID);

			// With a paywall, availability is left entirely to the purchase record's own
			// IsAvailable.
			return purchaseInformation.IsAvailable();
        }

		#endregion

		#region PurchaseInformation chaching
		/// <summary>
		/// Caches the creation of active paywalls.
		/// </summary>
		/// <param name="ownerID"></param>
		/// <param name="purchaseInfo"></param>
		private void CachePurchaseInformation(string ownerID, PurchaseInformation purchaseInfo)
		{
			//Lazy caching
			if(!this.ownerPurchaseHistoryByID.ContainsKey(ownerID))
			{
				// A history object is created the first time each owner is cached.
				this.ownerPurchaseHistoryByID[ownerID] = new OwnerPurchaseHistory(ownerID);
			}

			//Save the purchase information to cached OwnerPurchaseHistory.
			OwnerPurchaseHistory ownerHistory = this.ownerPurchaseHistoryByID[ownerID];
			ownerHistory.SavePurchaseInformation(purchaseInfo);

			//If the product that was purchased has an active paywall, then track it.
			if(purchaseInfo.HasActivePaywall)
			{
				// Only records whose paywall is active at caching time are tracked; one that has
				// already ended is never added, so OnPaywallRemoved is not raised for it.
				this.activePaywalls.Add(purchaseInfo);
			}
		}

		/// <summary>
		/// Returns the cached PurchaseInformation for the given product and owner ID, or null if not found.
		/// </summary>
		/// <param name="product"></param>
		/// <param name="ownerID"></param>
		/// <returns></returns>
		public PurchaseInformation GetCachedPurchaseInformation(ShopProduct product, string ownerID)
		{
			if(this.ownerPurchaseHistoryByID.ContainsKey(ownerID) == false)
			{
				return null;
			}

			OwnerPurchaseHistory ownerHistory = this.ownerPurchaseHistoryByID[ownerID];
			// Reads memory only and never PlayerPrefs, unlike GetPurchaseInformation.
			return ownerHistory.GetPurchaseInformation(product);
		}

		/// <summary>
		/// Resets all PurchaseInformation for the given owner ID. 
		/// </summary>
		/// <param name="ownerID"></param>
		public void UndoPurchasesForOwner(string ownerID)
		{
			if(this.ownerPurchaseHistoryByID.ContainsKey(ownerID))
			{
                Debug.Log("Undoing purchases for owner ID " + ownerID + "...");
				OwnerPurchaseHistory history = this.ownerPurchaseHistoryByID[ownerID];
				
				// The cached history undoes its purchases first; the owner's records then leave
				// activePaywalls, so UpdatePaywalls stops ticking them and raises no
				// OnPaywallRemoved for them.
				history.UndoPurchases();
				this.activePaywalls.RemoveAll(purchaseInfo => purchaseInfo.OwnerID == ownerID);
				
				// Dropping the cache entry sends later lookups for this owner back to PlayerPrefs.
				this.ownerPurchaseHistoryByID.Remove(ownerID);
			}
			else
			{
				//An owner not cached this session still has its saved purchases undone.
				new OwnerPurchaseHistory(ownerID).UndoPurchases();
			}
		}
		#endregion

		#region In 
		/// <summary>
		/// Purchases the given VirtualProduct.
		/// </summary>
		/// <param name="virtualProduct"></param>
		public void Purchase(VirtualProduct virtualProduct)
		{
			Sparrow sparrow = Sparrow.GetInstance();
			if(sparrow != null)
			{
				// Control is disabled only when a purchase actually starts; each of the three
				// Sparrow result handlers turns it back on.
				this.SetUserControlEnabled(false);

				sparrow.InitiatePurchase(virtualProduct.ID, false);
			}
			else
			{
				Debug.LogWarning("No Sparrow found.");
			}
		}

		/// <summary>
		/// Returns a VirtualProduct by it's purchase ID or null if it could not be found.
		/// </summary>
		/// <param name="purchaseID"></param>
		/// <returns></returns>
		public VirtualProduct GetVirtualProduct(string purchaseID)
		{
            VirtualProduct virtualProduct;
            // An unknown ID gives null, so the result handlers log a warning instead of throwing.
            if (this.virtualProductsByID.TryGetValue(purchaseID, out virtualProduct))
			{
                return virtualProduct;
			}

			return null;
		}

		/// <summary>
		/// Called when a purchase successfully completes.
		/// </summary>
		/// <param name="productID"></param>
		private void Sparrow_OnPurchaseCompleted(string productID)
		{
            // Re-enabled before the product lookup, so control returns even when the product ID is
            // unknown.
            this.SetUserControlEnabled(true);

			VirtualProduct virtualProduct = this.GetVirtualProduct(productID);
			if(virtualProduct != null)
			{
				//Let the VirtualProduct know the purchase was completed.
				virtualProduct.OnPurchaseCompleted();
				
				//Trigger the OnInAppPurchaseEventHandler event.
                if (this.OnInAppPurchaseCompleted != null)
				{
                    this.OnInAppPurchaseCompleted(virtualProduct);
				}

                // Every completed store product is reported with the item type coinPack and its
                // trackingPriceUSD as the amount.
                GA_Wrapper.AddBusinessEvent("USD", virtualProduct.trackingPriceUSD, "coinPack", virtualProduct.ID, "shop");
            }
			else
			{
				Debug.LogWarning(String.Format("Purchase completed but no VirtualProduct with purchase ID \"{0}\" could be found.", productID));
			}
		}

		/// <summary>
		/// Called when a purchase is cancelled.
		/// </summary>
		/// <param name="productID"></param>
		private void Sparrow_OnPurchaseCancelled(string productID)
		{
            this.SetUserControlEnabled(true);

            VirtualProduct virtualProduct = this.GetVirtualProduct(productID);
			if(virtualProduct != null)
			{
                // The design event is sent only for known products; an unknown ID only logs a
                // warning.
                GA_Wrapper.AddDesignEvent("purchase-cancelled");

				//Let the VirtualProduct know the purchase was cancelled.
				virtualProduct.OnPurchaseCancelled();

				//Trigger the OnInAppPurchaseCancelled event.
                if (this.OnInAppPurchaseCancelled != null)
				{
                    this.OnInAppPurchaseCancelled(virtualProduct);
				}
			}
			else
			{
				Debug.LogWarning(String.Format("Purchase cancelled but no VirtualProduct with purchase ID \"{0}\" could be found.", productID));
			}
		}

		/// <summary>
		/// Called when a purchase fails.
		/// </summary>
		/// <param name="productID"></param>
		private void Sparrow_OnPurchaseFailed(string productID)
		{
			// Same order as the other handlers: control comes back first, then the product and
			// subscribers are told.
			this.SetUserControlEnabled(true);

            VirtualProduct virtualProduct = this.GetVirtualProduct(productID);
			if(virtualProduct != null)
			{
                GA_Wrapper.AddDesignEvent("purchase-failed");

				//Let the VirtualProduct know the purchase failed.
				virtualProduct.OnPurchaseFailed();

				//Trigger the OnInAppPurchaseFailed event.
                if (this.OnInAppPurchaseFailed != null)
				{
                    this.OnInAppPurchaseFailed(virtualProduct);
				}
			}
			else
			{
				Debug.LogWarning(String.Format("Purchase failed but no VirtualProduct with purchase ID \"{0}\" could be found.", productID));
			}
		}

		/// <summary>
		/// Interrupts or resumes the user's control over the game while purchasing.
		/// </summary>
		/// <param name="enabled"></param>
		private void SetUserControlEnabled(bool enabled)
		{
            GuiManager guiManager = GuiManager.Instance;
			guiManager.enabled = enabled;

			//Bit of a hack, but fine until we look at how to restrict control to a single GUIManager, e.g. Main GUIManager
            ShopMenu shopMenu = MenuManager.Instance.GetMenu<ShopMenu>();
			// The shop menu is toggled separately and only while it is active in the hierarchy, so
			// an inactive menu keeps whatever state it had.
			if(shopMenu != null && shopMenu.gameObject.activeInHierarchy)
			{
				shopMenu.SetUserControlEnabled(enabled);
			}
        }
        #endregion

        #region Player prefs keys

        public string GetPlayerPrefsPurchaseInfoKey(ShopProduct product, string ownerID)
        {
            // Every purchase record key shares this prefix followed by the full product ID.
            return "SHOP_PURCHASEINFO_" + GetFullProductID(product, ownerID);
        }

        public string GetFullProductID(ShopProduct product, string ownerID)
        {
            // Owner ID first, joined by a colon: owner truck1 and product WHEELS give
            // truck1:WHEELS, so two owners of the same product get separate keys.
            return ownerID + ":" + product.ID;
        }
        #endregion
        #endregion
    }
}
