/*
 * Describes one purchasable item as a Unity component: its ID, display name, a price in each
 * currency, an optional paywall with an install duration and a VC skip price, and a prefab and
 * icon for presentation. ShopManager indexes these by ID, charges PriceDollars or PriceVC, and
 * uses HasPaywall to decide whether availability also depends on the purchase's paywall timer.
 */
using UnityEngine;
using System;

namespace RenviRel.Shop
{
	/// <summary>
	/// Shop product.
	/// </summary>
	public class ShopProduct : MonoBehaviour
	{
        #region Variables

		/// <summary>
		/// The Shop Product ID.
		/// </summary>
		[SerializeField]
		private string id;

		/// <summary>
		/// Gets the shop product ID.
		/// </summary>
		/// <value>The ID.</value>
		public string ID
		{
			// Read-only in code; the value comes only from the serialized field set in the
			// inspector, and ShopManager uses it as the lookup key and inside PlayerPrefs keys.
			get
			{
				return id;
			}
		}

        /// <summary>
        /// Display name of the Shop Product.
        /// </summary>
        public string Name;

        /// <summary>
        /// Price in virtual currency.
        /// </summary>
        public int PriceVC;

        /// <summary>
        /// Price in the game's primary currency.
        /// </summary>
        public int PriceDollars;

		/// <summary>
		/// Whether the product has purchase timer paywall.
		/// </summary>
		public bool HasPaywall;

		/// <summary>
		/// Paywall settings.
		/// </summary>
		/// <value>The paywall settings.</value>
		public PaywallConfiguration PaywallSettings;

		/// <summary>
		/// The product's prefab. How this will be used will vary depending on the type of product.
		/// For example, for prefab-based unlockable upgrades, they'd likely be placed on their parent
		/// when purchased.
		/// </summary>
		public GameObject Prefab;

        /// <summary>
        /// Preview icon of the product.
        /// </summary>
        public Sprite Icon;
        #endregion

        #region Nested structs

        /// <summary>
        /// Product's paywall configuration.
        /// </summary>
        [Serializable]
        public struct PaywallConfiguration
        {
            /// <summary>
            /// How long will the installation of the upgrade take?
            /// </summary>
            /// <value>The installation duration.</value>
            public PaywallTimeSpan InstallationDuration;

            /// <summary>
            /// Price of removing the paywall from this product.
            /// </summary>
            /// <value>The price of skipping paywall in VC.</value>
            public int SkipPriceVC;
        }

        /// <summary>
        /// A serializable TimeSpan struct. TimeSpan is not marked as serializable for reasons unknown.
        /// </summary>
        [Serializable]
        public struct PaywallTimeSpan
        {
            /// <summary>
            /// Each unit is passed to TimeSpan as given, so values past a unit's range carry over:
            /// 1 hour, 90 minutes and 0 seconds become 2:30:00.
            /// </summary>
            public int Hours;
            public int Minutes;
            public int Seconds;

            public TimeSpan ToTimeSpan()
            {
                return new TimeSpan(this.Hours, this.Minutes, this.Seconds);
            }
        }
        #endregion

        /// <summary>
        /// Dollars and VC map to their price fields; any other currency type returns 0.
        /// </summary>
        public int GetPrice(CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Dollars:
                    return this.PriceDollars;

                case CurrencyType.VC:
                    return this.PriceVC;

                default:
                    return 0;
            }
        }
	}
}
