/*
 * Holds one garage car slot: its unlock flag, car prefab, owned upgrades and chosen body and wheel
 * skins. SaveToPlayerPrefs writes these under keys built from PlayerPrefsKey, and
 * LoadFromPlayerPrefs reads them back, turning IDs into objects through GarageManager. Setting Car
 * resets both skins to the car's defaults, so loading must set Car before it restores the saved
 * skins. CalculateCombinedUpgradeLevels asks ShopManager, under this slot's ShopID, which owned
 * upgrades count.
 */
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Shop;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    /// <summary>
    /// Stores one car slot in PlayerPrefs: a presence flag under PlayerPrefsKey, plus "_UNLOCKED",
    /// "_CARID", "_CARUPGRADES" (comma-separated IDs), "_CARBODYSKIN" and "_CARWHEELSSKIN" entries.
    /// </summary>
    public class CarSlot
    {
        /// <summary>
        /// Segments joined to PlayerPrefsKey by GetPPKey; a key "SLOT1" gives "SLOT1_CARID".
        /// </summary>
        private const string ppKeyUnlocked = "UNLOCKED";
        private const string ppKeyCarID = "CARID";
        private const string ppKeyUpgrades = "CARUPGRADES";
        private const string ppKeyBodySkin = "CARBODYSKIN";
        private const string ppKeyWheelsSkin = "CARWHEELSSKIN";
        private AdvancedCar car;
        /// <summary>
        /// Owned upgrades in the order they were added; AddUpgrade does not check for duplicates.
        /// </summary>
        private List<CarUpgrade> upgrades = new List<CarUpgrade>();
        public string PlayerPrefsKey;

        /// <summary>
        /// Setting a car selects its default skins (those of its DerbyCarVisuals).
        /// </summary>
        public AdvancedCar Car
        {
            get { return car; }
            // Every assignment, loading included, replaces both selected skins; a null car or one
            // without DerbyCarVisuals gives null skins.
            set
            {
                car = value;
                DerbyCarVisuals visuals = car != null ? car.GetComponent<DerbyCarVisuals>() : null;
                SelectedBodySkin = visuals != null ? visuals.DefaultBodyUpgrade : null;
                SelectedWheelsSkin = visuals != null ? visuals.DefaultWheelsUpgrade : null;
            }
        }
        public bool IsUnlocked { get; set; }
        public int SlotNumber;
        public string ShopID { get; private set; }
        public CarUpgrade SelectedBodySkin { get; set; }
        public CarUpgrade SelectedWheelsSkin { get; set; }

        /// <summary>
        /// The parameter has the same name as the field, so the field is set through this.
        /// </summary>
        public CarSlot(int slotNumber, string PlayerPrefsKey)
        {
            this.SlotNumber = slotNumber;
            this.PlayerPrefsKey = PlayerPrefsKey;
            // The owner ID of the slot's purchases, e.g. "CARSLOT3".
            ShopID = "CARSLOT" + slotNumber;
        }

        public void SaveToPlayerPrefs()
        {
            // The presence flag is the only key LoadFromPlayerPrefs checks before reading the
            // rest.
            PlayerPrefs.SetInt(PlayerPrefsKey, 1);
            PlayerPrefs.SetInt(GetPPKey(ppKeyUnlocked), IsUnlocked ? 1 : 0);

            if (Car != null)
            {
                PlayerPrefs.SetString(GetPPKey(ppKeyCarID), Car.ID);
            }
            else
            {
                // Removes a car ID left from an earlier save, so a slot without a car does not
                // load the old one.
                PlayerPrefs.DeleteKey(GetPPKey(ppKeyCarID));
            }

            // Upgrades with IDs A and B are stored as "A,B"; an empty list gives an empty string.
            PlayerPrefs.SetString(GetPPKey(ppKeyUpgrades), string.Join(",", upgrades.ConvertAll(upgrade => upgrade.ID)));
            PlayerPrefs.SetString(GetPPKey(ppKeyBodySkin), SelectedBodySkin != null ? SelectedBodySkin.ID : "");
            PlayerPrefs.SetString(GetPPKey(ppKeyWheelsSkin), SelectedWheelsSkin != null ? SelectedWheelsSkin.ID : "");
        }

        public void LoadFromPlayerPrefs()
        {
            // A slot that was never saved keeps its current state; the only effect is a warning.
            bool hasData = PlayerPrefs.HasKey(PlayerPrefsKey);
            if (!hasData)
            {
                Debug.LogWarning("Trying to load CarSlot with key " + PlayerPrefsKey + " but no CarSlot was found.");
                return;
            }

            GarageManager garageManager = GarageManager.Instance;
            IsUnlocked = PlayerPrefs.GetInt(GetPPKey(ppKeyUnlocked)) == 1;
            Car = garageManager.GetCarPrefabByID(PlayerPrefs.GetString(GetPPKey(ppKeyCarID)));

            upgrades.Clear();
            // RemoveEmptyEntries makes an empty value give no upgrades and turns "A,,B" into A and
            // B.
            foreach (string upgradeID in PlayerPrefs.GetString(GetPPKey(ppKeyUpgrades)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The looked-up result is added without a check.
                upgrades.Add(garageManager.GetCarUpgradeByID(upgradeID));
            }

            SelectedBodySkin = garageManager.GetCarUpgradeByID(PlayerPrefs.GetString(GetPPKey(ppKeyBodySkin)));
            SelectedWheelsSkin = garageManager.GetCarUpgradeByID(PlayerPrefs.GetString(GetPPKey(ppKeyWheelsSkin)));
        }

        public bool HasUpgrade(CarUpgrade upgrade)
        {
            // Uses List.Contains, so it matches by the upgrade's Equals.
            return upgrades.Contains(upgrade);
        }

        public void AddUpgrade(CarUpgrade upgrade)
        {
            upgrades.Add(upgrade);
        }

        public void SetSelectedBodySkin(CarUpgrade upgrade)
        {
            SelectedBodySkin = upgrade;
        }

        public void SetSelectedWheelsSkin(CarUpgrade upgrade)
        {
            SelectedWheelsSkin = upgrade;
        }

        /// <summary>
        /// Sums the levels of the owned upgrades that have finished installing (passed their paywall).
        /// </summary>
        public UpgradeLevels CalculateCombinedUpgradeLevels()
        {
            ShopManager shopManager = ShopManager.Instance;
            UpgradeLevels levels = new UpgradeLevels();
            foreach (CarUpgrade upgrade in upgrades)
            {
                // Owned upgrades count only when available for this ShopID: owning Engine 1 and
                // Engine 2 upgrades with only the first available gives Engine 1.
                if (shopManager.IsAvailable(upgrade, ShopID))
                {
                    levels += upgrade.Levels;
                }
            }
            return levels;
        }

        private string GetPPKey(string segment)
        {
            return PlayerPrefsKey + "_" + segment;
        }

        public override string ToString()
        {
            return String.Format("[CarSlot] Car: {0}", (Car != null ? Car.name : "null"));
        }
    }
}
