/*
 * Keeps the player's dollars, XP, level and steering sensitivity in memory and writes them to
 * PlayerPrefs only through Load and Save. VC is not stored here: VCAmount reads and changes
 * SfpAPI's coins. The constructor forwards SfpAPI.OnCoinChange as OnVCChanged, the Dollars setter
 * raises OnDollarsChanged, and AddXP raises OnLeveledUp. Changes persist only once Save is called.
 */
using RenviRel.Shop;
using System;
using UnityEngine;

namespace RenviRel.Management.Statistics
{
    /// <summary>
    /// The player's dollars, XP, level and steering sensitivity, kept in PlayerPrefs under "PROFILE_"
    /// keys. VC is the SDK's coin store (SfpAPI), which saves every change itself.
    /// </summary>
    public class PlayerProfile
    {
        private const string ppKeyDollars = "PROFILE_DOLLARS";
        private const string ppKeyXP = "PROFILE_XP";
        private const string ppKeyLevel = "PROFILE_LEVEL";
        private const string ppKeySteerSensitivity = "PROFILE_STEERSENSITIVITY";

        /// <summary>
        /// Load and Save use this field directly, so loading raises no OnDollarsChanged.
        /// </summary>
        private int dollars;

        public event Action<int> OnDollarsChanged;
        public event Action<int> OnVCChanged;
        public event Action<int, int> OnLeveledUp;

        public static PlayerProfile Instance
        {
            get { return PlayerProfileManager.Instance.Profile; }
        }

        public int Dollars
        {
            get { return dollars; }
            set
            {
                // No range check; the value may go negative.
                dollars = value;
                if (OnDollarsChanged != null)
                {
                    OnDollarsChanged(value);
                }
            }
        }

        /// <summary>
        /// Setting it adds or spends the difference through SfpAPI, whose OnCoinChange raises OnVCChanged.
        /// </summary>
        public int VCAmount
        {
            get { return SfpAPI.GetCoins(); }
            set
            {
                // With 100 coins, setting 70 gives -30 and SpendCoins(30); setting 100 gives
                // SpendCoins(0).
                int difference = value - SfpAPI.GetCoins();
                if (difference > 0)
                {
                    SfpAPI.AddCoins(difference);
                }
                else
                {
                    SfpAPI.SpendCoins(-difference);
                }
            }
        }

        public int XP { get; private set; }
        public int Level { get; private set; }
        public float SteerSensitivity { get; set; }

        public PlayerProfile()
        {
            // Subscribes once per constructed profile and never unsubscribes.
            SfpAPI.OnCoinChange += (oldAmount, newAmount) =>
            {
                if (OnVCChanged != null)
                {
                    OnVCChanged(newAmount);
                }
            };
        }

        public void Load()
        {
            dollars = PlayerPrefs.GetInt(ppKeyDollars);
            XP = PlayerPrefs.GetInt(ppKeyXP);
            // Missing keys give level 1, sensitivity 5, and 0 dollars and XP.
            Level = PlayerPrefs.GetInt(ppKeyLevel, 1);
            SteerSensitivity = PlayerPrefs.GetFloat(ppKeySteerSensitivity, 5f);
        }

        public void Save()
        {
            PlayerPrefs.SetInt(ppKeyDollars, dollars);
            PlayerPrefs.SetInt(ppKeyXP, XP);
            PlayerPrefs.SetInt(ppKeyLevel, Level);
            PlayerPrefs.SetFloat(ppKeySteerSensitivity, SteerSensitivity);
            PlayerPrefs.Save();
        }

        public bool CanAfford(int price, CurrencyType currencyType)
        {
            // Uses >=, so a price of 50 with exactly 50 is affordable.
            return (currencyType == CurrencyType.VC ? VCAmount : Dollars) >= price;
        }

        /// <summary>
        /// Deducts without calling CanAfford, so Dollars can drop below zero.
        /// </summary>
        public void DeductCurrency(int price, CurrencyType currencyType)
        {
            if (currencyType == CurrencyType.VC)
            {
                VCAmount -= price;
            }
            else
            {
                Dollars -= price;
            }
        }

        /// <summary>
        /// Adds XP and raises the level to match it in PlayerProfileManager's level table.
        /// </summary>
        public void AddXP(int xp)
        {
            // The level comes from the table rather than counting up, so one call can skip levels,
            // say from 2 to 4, and OnLeveledUp gets (2, 4); any change raises it.
            int oldLevel = Level;
            XP += xp;
            Level = PlayerProfileManager.Instance.GetLevelForXP(XP);

            if (Level != oldLevel && OnLeveledUp != null)
            {
                OnLeveledUp(oldLevel, Level);
            }
        }
    }
}
