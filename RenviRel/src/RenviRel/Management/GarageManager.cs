/*
 * Runs the player's garage: it indexes car, trailer, upgrade and boost assets by ID, builds the
 * numbered car and trailer slots from PlayerPrefs, sells locked slots for a chosen currency, and
 * spawns the player's configured car. AwakeManager sets the order, filling the ID lookups before
 * the slots load, because trailer slots resolve their saved IDs through GetTrailerPrefabByID. Slot
 * counts and selected slot numbers live in PlayerPrefs under GARAGE-prefixed keys, and the shown
 * getters read them again on each access. Slot numbers start at 1, and a slot's list index is its
 * number minus one.
 */
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using System;
using System.Collections.Generic;
using UnityEngine;
using RenviRel.Gui.MessageBox;

namespace RenviRel.Management
{
    public class GarageManager : Manager<GarageManager>
    {
        public CarDatabase CarDatabase;
        public TrailerDatabase TrailerDatabase;
        public CarUpgradeDatabase CarUpgradeDatabase;
        public CarBoostDatabase CarBoostDatabase;
        /// <summary>
        /// Filled once in AwakeManager; LoadCars uses Add, so two cars that share an ID throw at
        /// that point.
        /// </summary>
        private Dictionary<string, AdvancedCar> carPrefabsByID; // ShopProduct.ID => Prefab
        private Dictionary<string, AdvancedCar> trailerPrefabsByID; // ShopProduct.ID => Prefab
        private Dictionary<string, CarUpgrade> carUpgradesByID;
        /// <summary>
        /// Unlike the other lookups, this one is filled with the indexer, so a later boost with a
        /// repeated ID replaces the earlier one.
        /// </summary>
        private Dictionary<string, CarBoost> carBoostsByID;
        public int CarSlotPriceVC = 250;
        public int CarSlotPriceCoins = 10000;
        public int MaxBoostSlots = 3;

        public AdvancedCar DefaultUnlockedCar;
        /// <summary>
        /// When true, SpawnPlayerCar ignores the selected slot's car and spawns TestCarPrefab, but
        /// still applies that slot's upgrades and skins.
        /// </summary>
        public bool ForceUseTestCar = false;
        public AdvancedCar TestCarPrefab;
        public BuyCarMessageBoxContent BuyCarMessageBoxContent;
        /// <summary>
        /// When true, buying a slot first asks which currency to pay with; when false, the purchase
        /// goes straight to VC.
        /// </summary>
        public bool UseDualCurrency = true;
        private const string ppKeySegGarage = "GARAGE";
        private const string ppKeySegCarBoostStorage = "CARBOOSTSTORAGE";
        private const string ppKeySegCarSlotsUnlocked = "CARSLOT_TOTALUNLOCKED";
        private const string ppKeySegCarSlotID = "CARSLOT_ID";
        private const string ppKeySegCarSlotIDSelected = "CARSLOT_ID_SELECTED"; // The currently selected CarID
        private const string ppKeySegTrailerSlotsUnlocked = "TRAILERSLOT_TOTALUNLOCKED";
        private const string ppKeySegTrailerSlotID = "TRAILERSLOT_ID";
        private const string ppKeySegTrailerSlotIDSelected = "TRAILERSLOT_ID_SELECTED"; // The currently selected TrailerID

        /// <summary>
        /// Rebuilt in LoadCarSlots; slot number n sits at index n - 1.
        /// </summary>
        public List<CarSlot> CarSlots { get; protected set; }
        public int MaxCarSlots { get; private set; }
        public int DefaultUnlockedCarSlots { get; private set; }
        public CarSlot SelectedCarSlot
        {
            // Reads the stored selection on each access and needs it to lie between 1 and
            // CarSlots.Count; e.g. a stored 2 gives CarSlots[1]. LoadCarSlots stores 1 whenever it
            // adds slots.
            get { return CarSlots[GetSelectedCarSlotID() - 1]; }
        }

        public List<TrailerSlot> TrailerSlots { get; protected set; }
        public TrailerSlot SelectedTrailerSlot
        {
            // Same 1-based lookup as SelectedCarSlot, using the trailer selection key.
            get { return TrailerSlots[GetSelectedTrailerSlotID() - 1]; }
        }
        public int MaxTrailerSlots { get; private set; }
        public int DefaultUnlockedTrailerSlots { get; private set; }

        public CarBoostStorage BoostStorage { get; private set; }
        public int VehicleLayer { get; private set; }

        protected override void AwakeManager()
        {
            // NameToLayer gives -1 when the project has no layer named Vehicles.
            VehicleLayer = LayerMask.NameToLayer("Vehicles");

            ShopManager shopManager = ShopManager.Instance;
            // One car slot per car shop product. The cap comes from the shop catalogue, not from
            // CarDatabase, so slots past the database's car count are created without a car.
            MaxCarSlots = shopManager.ProductDatabase.Products.Count;
            // Equal to the cap, so LoadCarSlots tops the stored slot count up until every product
            // has a slot.
            DefaultUnlockedCarSlots = MaxCarSlots;
            MaxTrailerSlots = shopManager.TrailerProductDatabase.Products.Count;
            DefaultUnlockedTrailerSlots = MaxTrailerSlots;

            // Order matters: LoadTrailers must run before LoadTrailerSlots, because
            // TrailerSlot.LoadFromPlayerPrefs resolves saved IDs through
            // GarageManager.Instance.GetTrailerPrefabByID, which reads trailerPrefabsByID.
            LoadCars();
            LoadCarUpgrades();
            LoadCarBoosts();
            LoadCarSlots();
            LoadTrailers();
            LoadTrailerSlots();
        }

        private void LoadCars()
        {
            carPrefabsByID = new Dictionary<string, AdvancedCar>();
            foreach (var car in CarDatabase.Cars)
            {
                carPrefabsByID.Add(car.ID, car);
            }
        }

        private void LoadTrailers()
        {
            trailerPrefabsByID = new Dictionary<string, AdvancedCar>();
            foreach (var trailer in TrailerDatabase.Trailers)
            {
                trailerPrefabsByID.Add(trailer.ID, trailer);
            }
        }

        private void LoadCarUpgrades()
        {
            carUpgradesByID = new Dictionary<string, CarUpgrade>();
            foreach (var upgrade in CarUpgradeDatabase.Armor)
            {
                // Add throws ArgumentException on a repeated key, so an upgrade ID may appear only
                // once across Armor, Brakes, Engine, Skins and Wheels together.
                carUpgradesByID.Add(upgrade.ID, upgrade);
            }
            foreach (var upgrade in CarUpgradeDatabase.Brakes)
            {
                carUpgradesByID.Add(upgrade.ID, upgrade);
            }
            foreach (var upgrade in CarUpgradeDatabase.Engine)
            {
                carUpgradesByID.Add(upgrade.ID, upgrade);
            }
            foreach (var upgrade in CarUpgradeDatabase.Skins)
            {
                carUpgradesByID.Add(upgrade.ID, upgrade);
            }
            foreach (var upgrade in CarUpgradeDatabase.Wheels)
            {
                carUpgradesByID.Add(upgrade.ID, upgrade);
            }
        }

        private void LoadCarBoosts()
        {
            carBoostsByID = new Dictionary<string, CarBoost>();
            foreach (CarBoost boost in CarBoostDatabase.Boosts)
            {
                carBoostsByID[boost.ID] = boost;
            }

            // Stored under GARAGE_CARBOOSTSTORAGE and restored right away, so SpawnPlayerCar can
            // read the boosts once Awake has run.
            BoostStorage = new CarBoostStorage(GetCarBoostStorageKey());
            BoostStorage.LoadFromPlayerPrefs();
        }

        private void LoadCarSlots()
        {
            CarSlots = new List<CarSlot>();

            // If a new car was introduced, MaxCarSlots would have increased but UnlockedCarSlots stays the same and this section would get called.
            // We wouldn't wanna assign new slots if all cars are already unlocked.
            int unlockedCarSlots = GetCarSlotsUnlocked();
            // PlayerPrefs.GetInt gives 0 on a first run, so with 5 car products CreateCarSlot runs
            // 5 times and the stored count goes from 0 to 5. If the catalogue later grows to 6
            // products, only slot 6 is added.
            if (unlockedCarSlots < DefaultUnlockedCarSlots)
            {
                // Only the shortfall is created, so slots that are already saved keep their cars
                // and unlock states.
                int addSlots = DefaultUnlockedCarSlots - unlockedCarSlots;
                Debug.Log("Found new car(s). Assigning " + addSlots + " more CarSlot(s).");
                for (int i = 0; i < addSlots; i++)
                {
                    CreateCarSlot();
                }

                // Adding slots resets the selection to slot 1, which gives SelectedCarSlot a valid
                // number.
                SetSelectedCarSlot(1);
                unlockedCarSlots = GetCarSlotsUnlocked(); // Update the amount
            }

            // Create slot objects
            CarSlots.Clear();
            // The list was just emptied of the slots CreateCarSlot appended, so each slot below is
            // built or loaded from PlayerPrefs and added once, numbered 1 up to the stored count.
            for (int i = 1; i <= unlockedCarSlots; i++)
            {
                CarSlot slot = null;

                string PPKey = GetCarSlotKey(i);
                bool hasKey = PlayerPrefs.HasKey(PPKey);
                if (!hasKey)
                {
                    // Slot i is made again as CreateCarSlot makes it: its database car, unlocked if first.
                    slot = new CarSlot(i, PPKey);
                    // Slot i gets database car i - 1, or none when the database is shorter; e.g.
                    // slot 7 with 6 cars gets no car and, not being slot 1, stays locked.
                    slot.Car = i <= CarDatabase.Cars.Count ? CarDatabase.Cars[i - 1] : null;
                    slot.IsUnlocked = (i == 1 && slot.Car != null);
                    slot.SaveToPlayerPrefs();
                    Debug.LogWarning("Creating missing car slot. This should never happen.");
                }
                else
                {
                    slot = new CarSlot(i, PPKey);
                    slot.LoadFromPlayerPrefs();
                }
                CarSlots.Add(slot);
            }
        }

        private void LoadTrailerSlots()
        {
            TrailerSlots = new List<TrailerSlot>();

            // If a new trailer was introduced, MaxTrailerSlots would have increased but UnlockedTrailerSlots stays the same and this section would get called.
            // We wouldn't wanna assign new slots if all trailers are already unlocked.
            int unlockedTrailerSlots = GetTrailerSlotsUnlocked();
            // Same top-up as for cars: e.g. a stored count of 2 with 4 trailer products creates
            // slots 3 and 4 and selects slot 1 again.
            if (unlockedTrailerSlots < DefaultUnlockedTrailerSlots)
            {
                int addSlots = DefaultUnlockedTrailerSlots - unlockedTrailerSlots;
                Debug.Log("Found new trailer(s). Assigning " + addSlots + " more TrailerSlot(s).");
                for (int i = 0; i < addSlots; i++)
                {
                    CreateTrailerSlot();
                }

                SetSelectedTrailerSlot(1);
                unlockedTrailerSlots = GetTrailerSlotsUnlocked(); // Update the amount
            }

            // Create slot objects
            TrailerSlots.Clear();
            // Rebuilt after the clear, so every slot object comes out of this loop and none is
            // left over from CreateTrailerSlot.
            for (int i = 1; i <= unlockedTrailerSlots; i++)
            {
                TrailerSlot slot = null;

                string PPKey = GetTrailerSlotKey(i);
                bool hasKey = PlayerPrefs.HasKey(PPKey);
                if (!hasKey)
                {
                    // Slot i is made again as CreateTrailerSlot makes it.
                    slot = new TrailerSlot(i, PPKey);
                    // With 3 trailers, slot 1 gets Trailers[0] and is unlocked; slot 4 gets no
                    // trailer and stays locked.
                    slot.Trailer = i <= TrailerDatabase.Trailers.Count ? TrailerDatabase.Trailers[i - 1] : null;
                    slot.IsUnlocked = (i == 1 && slot.Trailer != null);
                    slot.SaveToPlayerPrefs();
                    Debug.LogWarning("Creating missing trailer slot. This should never happen.");
                }
                else
                {
                    slot = new TrailerSlot(i, PPKey);
                    // Loading depends on the trailer lookup that LoadTrailers filled.
                    slot.LoadFromPlayerPrefs();
                }
                TrailerSlots.Add(slot);
            }
        }

        public void BuyCarSlot(CarSlot carSlot)
        {
            // With a null callback, the caller is not told how the purchase ended.
            BuyCarSlot(carSlot, null);
        }

        public void BuyCarSlot(CarSlot carSlot, Action<bool> wasSuccessful)
        {
            if (UseDualCurrency)
            {
                // With two currencies the dialog only starts the purchase: each button forwards to
                // the currency-specific overload, and the coins button maps to
                // CurrencyType.Dollars.
                var messageBox = Gui.MessageBox.MessageBox.Show(BuyCarMessageBoxContent);
                messageBox.SetCarSlot(carSlot);
                messageBox.OnBuyWithCoinsClicked += () =>
                {
                    BuyCarSlot(carSlot, CurrencyType.Dollars, wasSuccessful);
                };
                messageBox.OnBuyWithVCClicked += () =>
                {
                    BuyCarSlot(carSlot, CurrencyType.VC, wasSuccessful);
                };
            }
            else
            {
                // With a single currency the price is paid in VC.
                BuyCarSlot(carSlot, CurrencyType.VC, wasSuccessful);
            }
        }

        public void BuyCarSlot(CarSlot carSlot, CurrencyType currencyType)
        {
            BuyCarSlot(carSlot, currencyType, null);
        }

        public void BuyCarSlot(CarSlot carSlot, CurrencyType currencyType, Action<bool> wasSuccessful)
        {
            // Try to get shop product
            ShopProduct product = GetCarShopProduct(carSlot);
            // A missing slot, car or shop product only logs a warning; wasSuccessful is not called
            // on this path.
            if (product == null)
            {
                Debug.LogWarning("Can't purchase CarSlot \"" + carSlot + "\" because the ShopProduct for its car with ID \"" + (carSlot != null && carSlot.Car != null ? carSlot.Car.ID : null) + "\" could not be found.");
                return;
            }

            // Retrieve price
            int price = product.GetPrice(currencyType);

            // Check whether player can afford it
            PlayerProfile pp = PlayerProfile.Instance;
            // Affordability is checked before the confirmation dialog opens; on a shortfall the
            // callback gets false at once and the insufficient-currency message is shown.
            bool canAfford = pp.CanAfford(price, currencyType);
            if (!canAfford)
            {
                if (wasSuccessful != null)
                {
                    wasSuccessful(false);
                }
                Gui.MessageBox.MessageBox.ShowInsufficientCurrency(currencyType);
                return;
            }

            // Buy it
            var messageBox = Gui.MessageBox.MessageBox.ShowPurchaseConfirmation(currencyType, price);
            // Only this Yes handler is subscribed here, so the deduction, the saves and the true
            // callback all wait for the player to confirm, and nothing else in this method calls
            // wasSuccessful once the dialog is open.
            messageBox.OnYesClicked += () =>
            {
                // Deduct currency and save
                pp.DeductCurrency(price, currencyType);
                pp.Save();

                // Mark product as unlocked and save it
                carSlot.IsUnlocked = true;
                // Writing the unlock under the slot's own keys lets it survive LoadCarSlots on the
                // next start.
                carSlot.SaveToPlayerPrefs();

                if (wasSuccessful != null)
                {
                    wasSuccessful(true);
                }
            };
        }

        public ShopProduct GetCarShopProduct(CarSlot carSlot)
        {
            // Gives null for a null slot or a slot without a car, which BuyCarSlot reports as a
            // missing product.
            if (carSlot == null || carSlot.Car == null)
            {
                return null;
            }
            return GetCarShopProduct(carSlot.Car.ID);
        }

        public ShopProduct GetCarShopProduct(string ID)
        {
            ShopManager shopManager = ShopManager.Instance;
            // Car and trailer products are both looked up in the shop by their prefab ID through
            // this same call.
            return shopManager.GetProductByID(ID);
        }

        public AdvancedCar GetCarPrefabByID(string carID)
        {
            // An unknown ID logs a warning and returns null instead of throwing.
            if (!carPrefabsByID.ContainsKey(carID))
            {
                Debug.LogWarning("Unable to find car with ID \"" + carID + "\".");
                return null;
            }
            return carPrefabsByID[carID];
        }

        public CarUpgrade GetCarUpgradeByID(string upgradeID)
        {
            // Unlike GetCarPrefabByID, a miss here returns null without logging.
            if (!carUpgradesByID.ContainsKey(upgradeID))
            {
                return null;
            }
            return carUpgradesByID[upgradeID];
        }

        public CarBoost GetCarBoostByID(string boostID)
        {
            if (!carBoostsByID.ContainsKey(boostID))
            {
                return null;
            }
            return carBoostsByID[boostID];
        }

        // PlayerPrefs Key for GarageManger.BoostStorage
        private string GetCarBoostStorageKey()
        {
            // Gives GARAGE_CARBOOSTSTORAGE.
            return ppKeySegGarage + "_" + ppKeySegCarBoostStorage;
        }

        public CarSlot GetCarSlot(int slotNumber)
        {
            // Slot numbers start at 1: slot 1 gives index 0, while 0 or any number above
            // CarSlots.Count gives null.
            int index = (slotNumber - 1);
            if (index < 0 || index > CarSlots.Count - 1)
            {
                return null;
            }
            return CarSlots[index];
        }
        public void BuyTrailerSlot(TrailerSlot trailerSlot)
        {
            BuyTrailerSlot(trailerSlot, null);
        }

        public void BuyTrailerSlot(TrailerSlot trailerSlot, Action<bool> wasSuccessful)
        {
            if (UseDualCurrency)
            {
                // Trailer purchases reuse the car purchase dialog, given the trailer slot instead.
                var messageBox = Gui.MessageBox.MessageBox.Show(BuyCarMessageBoxContent);
                messageBox.SetTrailerSlot(trailerSlot);
                messageBox.OnBuyWithCoinsClicked += () =>
                {
                    BuyTrailerSlot(trailerSlot, CurrencyType.Dollars, wasSuccessful);
                };
                messageBox.OnBuyWithVCClicked += () =>
                {
                    BuyTrailerSlot(trailerSlot, CurrencyType.VC, wasSuccessful);
                };
            }
            else
            {
                BuyTrailerSlot(trailerSlot, CurrencyType.VC, wasSuccessful);
            }
        }

        public void BuyTrailerSlot(TrailerSlot trailerSlot, CurrencyType currencyType)
        {
            BuyTrailerSlot(trailerSlot, currencyType, null);
        }

        public void BuyTrailerSlot(TrailerSlot trailerSlot, CurrencyType currencyType, Action<bool> wasSuccessful)
        {
            // Try to get shop product
            ShopProduct product = GetTrailerShopProduct(trailerSlot);
            if (product == null)
            {
                // The product lookup also fails when the slot or its trailer is null.
                Debug.LogWarning("Can't purchase TrailerSlot \"" + trailerSlot + "\" because the ShopProduct for its trailer with ID \"" + (trailerSlot != null && trailerSlot.Trailer != null ? trailerSlot.Trailer.ID : null) + "\" could not be found.");
                return;
            }

            // Retrieve price
            int price = product.GetPrice(currencyType);

            // Check whether player can afford it
            PlayerProfile pp = PlayerProfile.Instance;
            // Same flow as for car slots: on a shortfall the callback gets false before the
            // message is shown.
            bool canAfford = pp.CanAfford(price, currencyType);
            if (!canAfford)
            {
                if (wasSuccessful != null)
                {
                    wasSuccessful(false);
                }
                Gui.MessageBox.MessageBox.ShowInsufficientCurrency(currencyType);
                return;
            }

            // Buy it
            var messageBox = Gui.MessageBox.MessageBox.ShowPurchaseConfirmation(currencyType, price);
            // The unlock, the saves and the true callback happen only when the player confirms.
            messageBox.OnYesClicked += () =>
            {
                // Deduct currency and save
                pp.DeductCurrency(price, currencyType);
                pp.Save();

                // Mark product as unlocked and save it
                trailerSlot.IsUnlocked = true;
                trailerSlot.SaveToPlayerPrefs();

                if (wasSuccessful != null)
                {
                    wasSuccessful(true);
                }
            };
        }

        public ShopProduct GetTrailerShopProduct(TrailerSlot trailerSlot)
        {
            // Gives null for a null slot or a slot without a trailer, which BuyTrailerSlot reports
            // as a missing product.
            if (trailerSlot == null || trailerSlot.Trailer == null)
            {
                return null;
            }
            return GetTrailerShopProduct(trailerSlot.Trailer.ID);
        }

        public ShopProduct GetTrailerShopProduct(string ID)
        {
            ShopManager shopManager = ShopManager.Instance;
            return shopManager.GetProductByID(ID);
        }

        public AdvancedCar GetTrailerPrefabByID(string trailerID)
        {
            // TrailerSlot.LoadFromPlayerPrefs calls this, so a saved ID that is no longer in
            // TrailerDatabase logs here and leaves that slot without a trailer.
            if (!trailerPrefabsByID.ContainsKey(trailerID))
            {
                Debug.LogWarning("Unable to find trailer with ID \"" + trailerID + "\".");
                return null;
            }
            return trailerPrefabsByID[trailerID];
        }

        public TrailerSlot GetTrailerSlot(int slotNumber)
        {
            // Same 1-based bounds check as GetCarSlot.
            int index = (slotNumber - 1);
            if (index < 0 || index > TrailerSlots.Count - 1)
            {
                return null;
            }
            return TrailerSlots[index];
        }
        private string GetCarSlotKey(int slotNumber)
        {
            // E.g. slot 3 gives GARAGE_CARSLOT_ID_3.
            return ppKeySegGarage + "_" + ppKeySegCarSlotID + "_" + slotNumber;
        }

        private int GetCarSlotsUnlocked()
        {
            // PlayerPrefs.GetInt gives 0 when the key is absent, meaning no slots have been
            // created yet.
            return PlayerPrefs.GetInt(ppKeySegGarage + "_" + ppKeySegCarSlotsUnlocked);
        }

        private void SetCarSlotsUnlocked(int slots)
        {
            PlayerPrefs.SetInt(ppKeySegGarage + "_" + ppKeySegCarSlotsUnlocked, slots);
        }

        private int GetSelectedCarSlotID()
        {
            // Read again from PlayerPrefs each time SelectedCarSlot is accessed.
            return PlayerPrefs.GetInt(ppKeySegGarage + "_" + ppKeySegCarSlotIDSelected);
        }

        public void SetSelectedCarSlot(CarSlot carSlot)
        {
            // A null slot throws NullReferenceException, because its SlotNumber is read.
            SetSelectedCarSlot(carSlot.SlotNumber);
        }

        public void SetSelectedCarSlot(int slotNumber)
        {
            // Only the number is stored; it is not checked against CarSlots.Count here.
            PlayerPrefs.SetInt(ppKeySegGarage + "_" + ppKeySegCarSlotIDSelected, slotNumber);
        }

        public CarSlot CreateCarSlot()
        {
            int current = GetCarSlotsUnlocked();
            int newValue = (current + 1);

            // E.g. with 5 products and 5 stored slots, newValue is 6, which exceeds the cap, so
            // nothing is created or saved.
            if (newValue > MaxCarSlots)
            {
                Debug.LogWarning("Tried to create a CarSlot but the cap (" + MaxCarSlots + ") has already been reached.");
                return null;
            }

            Debug.Log("Increasing unlocked car slots from " + current + " to " + newValue + ".");

            // Update amount of unlocked slots and save
            SetCarSlotsUnlocked(newValue);

            // Create slot
            string PPKey = GetCarSlotKey(newValue);
            // The count is saved before the slot is built, and the new slot's number equals the
            // new count.
            CarSlot slot = new CarSlot(newValue, PPKey);

            // Assign car (if possible)
            int carsIndex = (slot.SlotNumber - 1);
            // Slot n takes database car n - 1 only when the database has that many cars; otherwise
            // Car and IsUnlocked stay as the CarSlot constructor left them.
            if (carsIndex <= CarDatabase.Cars.Count - 1)
            {
                slot.Car = CarDatabase.Cars[carsIndex];

                // Mark as unlocked if its the first slot (zero based index)
                slot.IsUnlocked = (carsIndex == 0);
            }

            // Save slot and add it to the list
            slot.SaveToPlayerPrefs();
            // Appended here as well; LoadCarSlots clears and rebuilds the list after its own
            // calls.
            CarSlots.Add(slot);

            return slot;
        }

        private string GetTrailerSlotKey(int slotNumber)
        {
            return ppKeySegGarage + "_" + ppKeySegTrailerSlotID + "_" + slotNumber;
        }

        private int GetTrailerSlotsUnlocked()
        {
            return PlayerPrefs.GetInt(ppKeySegGarage + "_" + ppKeySegTrailerSlotsUnlocked);
        }

        private void SetTrailerSlotsUnlocked(int slots)
        {
            PlayerPrefs.SetInt(ppKeySegGarage + "_" + ppKeySegTrailerSlotsUnlocked, slots);
        }

        private int GetSelectedTrailerSlotID()
        {
            return PlayerPrefs.GetInt(ppKeySegGarage + "_" + ppKeySegTrailerSlotIDSelected);
        }

        public void SetSelectedTrailerSlot(TrailerSlot trailerSlot)
        {
            // A null slot throws NullReferenceException, because its SlotNumber is read.
            SetSelectedTrailerSlot(trailerSlot.SlotNumber);
        }

        public void SetSelectedTrailerSlot(int slotNumber)
        {
            PlayerPrefs.SetInt(ppKeySegGarage + "_" + ppKeySegTrailerSlotIDSelected, slotNumber);
        }

        public TrailerSlot CreateTrailerSlot()
        {
            int current = GetTrailerSlotsUnlocked();
            int newValue = (current + 1);

            // Capped by the trailer product count, the same way car slots are capped.
            if (newValue > MaxTrailerSlots)
            {
                Debug.LogWarning("Tried to create a TrailerSlot but the cap (" + MaxTrailerSlots + ") has already been reached.");
                return null;
            }

            Debug.Log("Increasing unlocked trailer slots from " + current + " to " + newValue + ".");

            // Update amount of unlocked slots and save
            SetTrailerSlotsUnlocked(newValue);

            // Create slot
            string PPKey = GetTrailerSlotKey(newValue);
            TrailerSlot slot = new TrailerSlot(newValue, PPKey);

            // Assign trailer (if possible)
            int trailersIndex = (slot.SlotNumber - 1);
            // A slot past the end of the trailer database gets no trailer and keeps IsUnlocked
            // false.
            if (trailersIndex <= TrailerDatabase.Trailers.Count - 1)
            {
                slot.Trailer = TrailerDatabase.Trailers[trailersIndex];

                // Mark as unlocked if its the first slot (zero based index)
                slot.IsUnlocked = (trailersIndex == 0);
            }

            // Save slot and add it to the list
            slot.SaveToPlayerPrefs();
            TrailerSlots.Add(slot);

            return slot;
        }

        /// <summary>
        /// Rotation/position will be taken from the specified spawnpoint.
        /// </summary>
        public AdvancedCar SpawnCar(AdvancedCar car, Transform spawnPoint)
        {
            // Only instantiates at the spawn point's position and rotation; it does no parenting
            // and applies no upgrades.
            AdvancedCar instance = Instantiate(car, spawnPoint.position, spawnPoint.rotation) as AdvancedCar;
            return instance;
        }

        /// <summary>
        /// Spawns a car and automatically applies the cars UpgradeLevels and parents the car.
        /// </summary>
        public AdvancedCar SpawnCar(AdvancedCar car, Transform spawnPoint, UpgradeLevels upgradeLevels)
        {
            AdvancedCar instance = SpawnCar(car, spawnPoint);

            // Parent the car to the Cars RuntimeContainer
            Transform carsContainer = AwesomeCore.GetTransform(CoreTransforms.Cars);
            // Setting Transform.parent keeps the world position and rotation, so the car stays at
            // the spawn point.
            instance.transform.parent = carsContainer;

            // Configure the car using the specified upgradeLevels
            CarConfigurator configurator = instance.Configurator;
            // Adds the given levels to whatever the instance's configurator already holds, using
            // the + operator of UpgradeLevels, and only then applies them; applying first would
            // leave out the added levels.
            configurator.UpgradeLevels += upgradeLevels;
            configurator.ApplyUpgrades();

            return instance;
        }

        /// <summary>
        /// Spawns a car and applies upgrades from the currently selected car
        /// </summary>
        public AdvancedCar SpawnPlayerCar(Transform spawnPoint)
        {
            AdvancedCar prefab = null;

            // Check if we should use test car
            if (ForceUseTestCar)
            {
                prefab = TestCarPrefab;
            }
            else
            {
                // An empty selected slot falls back to TestCarPrefab; if that is unassigned too,
                // nothing is spawned.
                prefab = SelectedCarSlot.Car;

                // Use test car if no car was found
                if (prefab == null)
                {
                    prefab = TestCarPrefab;
                }
            }

            // Return null if no prefab was found
            if (prefab == null)
            {
                Debug.LogWarning("Unable to spawn player car. No suitable prefab found.");
                return null;
            }

            // Upgrades come from the selected slot even when the test car is spawned.
            UpgradeLevels combinedUpgradeLevels = SelectedCarSlot.CalculateCombinedUpgradeLevels();
            AdvancedCar instance = SpawnCar(prefab, spawnPoint, combinedUpgradeLevels);

            // Apply boosts
            for (int i = 0; i < BoostStorage.MaxSlots; i++)
            {
                // Goes through boost slot indices 0 to MaxSlots - 1 and skips the empty ones.
                CarBoost boost = BoostStorage.GetBoost(i);

                if (boost == null)
                {
                    continue;
                }

                // The instance is passed through an as-cast, which gives null when the spawned car
                // is not a DerbyCar.
                boost.ApplyToCar(instance as RenviRel.Cars.DerbyCar.DerbyCar);
                Debug.Log("Applied boost to player: " + boost.Name);
            }

            // Set upgrade skins
            CarUpgrade bodySkinUpgrade = SelectedCarSlot.SelectedBodySkin;

            // SkinNumber counts from 1 into the instance's own Skins list, so SkinNumber 2 picks
            // Skins[1]; the body skin comes from the car, not from the upgrade's Skin material.
            if (bodySkinUpgrade != null) // bodySkinUpgrade shouldn't get null but just to be sure...
            {
                // Try to determine body skin
                instance.VehicleVisuals.SetBodySkin(instance.VehicleVisuals.Skins[bodySkinUpgrade.SkinNumber - 1]);
                
            }
            else
            {
                Debug.LogWarning("Unable to find body skin for the player car.");
            }


            CarUpgrade wheelsSkinUpgrade = SelectedCarSlot.SelectedWheelsSkin;

            if (wheelsSkinUpgrade != null) // wheelsSkinUpgrade shouldn't get null but just to be sure...
            {
                // The wheel skin, by contrast, uses the upgrade's Skin material directly.
                instance.VehicleVisuals.SetWheelSkin(wheelsSkinUpgrade.Skin);
            }
            else
            {
                Debug.LogWarning("Unable to find wheels skin for the player car.");
            }

            return instance;
        }
    }
}
