/*
 * Runs the boost shop screen. On wake it builds one BoostDisplay per database boost and one
 * BoostSlotDisplay per garage boost slot, centers each row, and wires the back, start, buy and
 * slot buttons. Buying checks slots, ownership and currency, then takes BoostPrice and goes
 * through AddBoost. Pressing a filled slot deletes its boost and refunds BoostPrice. After each
 * change the storage and profile are saved, and Refresh redraws both rows from storage. Refresh
 * also runs each time the menu is stacked.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.MessageBox;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorial;
using RenviRel.Shop;
using System;
using System.Collections.Generic;
using UnityEngine;
using RenviRel.Tools;

namespace RenviRel.Gui.Menus.BoostShop {
    public class BoostShopMenu : global::ZalvaTor.Gui.Menu.Menu {
		/// <summary>
		/// Cost of any boost in VC, and also the amount a deleted boost refunds.
		/// </summary>
		public const int BoostPrice = 10;

		public Transform BoostsRoot;
        public Transform BoostSlotsRoot;
        public BoostSlotDisplay BoostSlotDisplayPrefab;
        public BoostDisplay BoostDisplayPrefab;
        public float SlotSpacing = 0.1f;
        public Button ButtonBack;
        public Button ButtonStart;
        /// <summary>
        /// Slot titles are indexed by slot, so this array needs at least as many entries as the
        /// garage has boost slots.
        /// </summary>
        public Sprite[] BoostDisplaySlotTitles;
        public Sprite PlayerBarSprite;

        public Button ButtonFreeBoost;
        public BoostRewardedMessageBoxContent RewardedMessageBoxContent;

        public BoostDisplay[] BoostDisplays { get; private set; }
        public BoostSlotDisplay[] BoostSlotDisplays { get; private set; }

        void Awake() {
            ButtonFreeBoost.gameObject.SetActive(false);
            CreateBoostDisplays();
            CreateBoostSlotDisplays();

            ButtonBack.OnClicked += sender => {
                Manager<MenuManager>.Instance.DeactivateMenu();
            };

            ButtonStart.OnClicked += sender => {
                StartMission();
            };

            ButtonFreeBoost.OnClicked += OnButtonFreeBoostClicked;
        }

        /// <summary>
        /// This runs on every enable. It hides the free boost button again, gives the profile bar
        /// this menu's title sprite if a bar exists, and starts a new endless pulse coroutine on
        /// the button.
        /// </summary>
        void OnEnable() {
            ButtonFreeBoost.gameObject.SetActive(false);

            PlayerProfileBar profileBar = PlayerProfileBar.Instance;
            if (profileBar != null) {
                profileBar.SetTitleSprite(PlayerBarSprite);
            }

            // Pulsate ButtonFreeBoost
            Vector3 startScale = Vector3.one * 1.5f;
            Vector3 endScale = startScale * 0.9f;
            // Vector3.Lerp clamps t, so the button scale stays between 1.5 and 1.35 (1.5 × 0.9).
            StartCoroutine(MotionTools.Pulsate(1.0f, float.PositiveInfinity, (t) => {
                ButtonFreeBoost.transform.localScale = Vector3.Lerp(startScale, endScale, t);
            }));
        }

        void OnDisable() {
        }

        /// <summary>
        /// Creates one display per database boost, in database order, under BoostsRoot with a reset
        /// local transform. Its OnClicked is subscribed, so a buy press reaches OnButtonBuyClicked
        /// with that display.
        /// </summary>
        void CreateBoostDisplays() {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            CarBoostDatabase boostDatabase = garageManager.CarBoostDatabase;
            List<CarBoost> boosts = boostDatabase.Boosts;

            BoostDisplays = new BoostDisplay[boosts.Count];
            for (int i = 0; i < boosts.Count; i++) {
                CarBoost boost = boosts[i];

                BoostDisplay display = Instantiate(BoostDisplayPrefab);
                display.transform.parent = BoostsRoot;
                display.transform.localPosition = Vector3.zero;
                display.transform.localRotation = Quaternion.identity;
                display.transform.localScale = Vector3.one;
                display.SetCarBoost(boost);

                display.OnClicked += OnButtonBuyClicked;

                BoostDisplays[i] = display;
            }

            CenterHorizontally(BoostDisplays, SlotSpacing);
        }

        void CreateBoostSlotDisplays() {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            int slots = garageManager.MaxBoostSlots;

            // The slot count comes from MaxBoostSlots, but RefreshBoostSlotDisplays indexes this
            // array up to the storage's MaxSlots, so the two counts must match.
            BoostSlotDisplays = new BoostSlotDisplay[slots];

            for (int i = 0; i < slots; i++) {
                BoostSlotDisplay slotDisplay = Instantiate(BoostSlotDisplayPrefab);
                slotDisplay.transform.parent = BoostSlotsRoot;
                slotDisplay.transform.localPosition = Vector3.zero;
                slotDisplay.transform.localRotation = Quaternion.identity;
                slotDisplay.transform.localScale = Vector3.one;

                slotDisplay.SpriteRendererTitle.sprite = BoostDisplaySlotTitles[i];

                // The lambda captures this iteration's slotDisplay, so each button deletes from
                // its own slot.
                slotDisplay.Button.OnClicked += sender => {
                    OnButtonDeleteClicked(slotDisplay);
                };

                BoostSlotDisplays[i] = slotDisplay;
            }

            CenterHorizontally(BoostSlotDisplays, SlotSpacing);
        }

        /// <summary>
        /// Moves each item's world x by an offset spread evenly from -halfDist to +halfDist.
        /// halfDist is half of count × (width + spacing), and width comes from the first item's
        /// bounds. Example: three items 1.0 wide with spacing 0.1 give totalDist 3.3, halfDist 1.65
        /// and offsets -1.65, 0 and 1.65.
        /// </summary>
        void CenterHorizontally(GuiComponent[] comps, float spacing) {
            Vector3 size = comps[0].Bounds.size;
            float itemWidth = size.x;

            int count = comps.Length;
            float totalDist = count * (itemWidth + spacing);
            float halfDist = totalDist / 2.0f;

            for (int i = 0; i < comps.Length; i++) {
                GuiComponent comp = comps[i];
                float x = Mathf.Lerp(-halfDist, halfDist, (float)i / (count - 1));

                Vector3 pos = comp.transform.position;
                pos.x += x;
                comp.transform.position = pos;
            }
        }
        
        /// <summary>
        /// Checks run in order: full storage, then an owned boost, then too little VC. Each shows a
        /// message and stops before any currency is taken.
        /// </summary>
        void OnButtonBuyClicked(BoostDisplay display) {
            CarBoostStorage boostStorage = Manager<GarageManager>.Instance.BoostStorage;

            // Check if there is a free boost slot
            if (boostStorage.IsFull) {
                Debug.Log("Can't add another boost: storage is full.");
                global::RenviRel.Gui.MessageBox.MessageBox.Show("No empty boost\nslots left.",
                    DefaultMessageBoxContent.MessageBoxOptions.OK);
                return;
            }

            CarBoost boost = display.Boost;

            // Check if the boost is already added
            if (boostStorage.ContainsBoost(boost)) {
                global::RenviRel.Gui.MessageBox.MessageBox.Show("Boost is already active.",
                    DefaultMessageBoxContent.MessageBoxOptions.OK);
                return;
            }

            // Check if the player has enough currency
            PlayerProfile profile = PlayerProfile.Instance;
            if (profile.VCAmount < BoostPrice) {
                global::RenviRel.Gui.MessageBox.MessageBox.ShowInsufficientCurrency(CurrencyType.VC);
                return;
            }

            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "DIAMONDS",
                BoostPrice, "boost", display.Boost.ID);

            // Purchase the boost
            profile.VCAmount -= BoostPrice;
            profile.Save();
            AddBoost(boost);
        }

        /// <summary>
        /// A slot keeps its last CarBoost even after RefreshBoostSlotDisplays clears its icon. The
        /// ContainsBoost check is what stops an emptied slot from deleting or refunding a second
        /// time.
        /// </summary>
        void OnButtonDeleteClicked(BoostSlotDisplay display) {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            CarBoostStorage boostStorage = garageManager.BoostStorage;

            // An empty slot has nothing to delete or refund
            if (display.CarBoost == null || !boostStorage.ContainsBoost(display.CarBoost))
                return;

            // Delete the boost
            boostStorage.DeleteBoost(display.CarBoost);
            // Storage is saved before the refund. Refresh then empties the slot and makes the shop
            // display buyable again.
            boostStorage.SaveToPlayerPrefs();

            // Give the refund
            PlayerProfile profile = PlayerProfile.Instance;
            // The refund is the BoostPrice that buying the boost took.
            profile.VCAmount += BoostPrice;
            profile.Save();
            Refresh();
        }

        void OnButtonFreeBoostClicked(GuiComponent sender) {
            ButtonFreeBoost.gameObject.SetActive(false);
        }

        void OnFreeBoostAdRewarded(RenviRel.Shop.CurrencyType currencyType, int rewardedAmount) {
            UnlockFreeBoost();
        }

        /// <summary>
        /// ContextMenu lets this be run by hand from the component's context menu in the Unity
        /// editor.
        /// </summary>
        [ContextMenu("Test unlock free boost")]
        void UnlockFreeBoost() {
            CarBoostStorage boostStorage = Manager<GarageManager>.Instance.BoostStorage;

            // If all boost slots are full, no new boost is possible
            if (boostStorage.IsFull)
                return;

            CarBoost[] boosts = boostStorage.Boosts;
            CarBoostDatabase database = Manager<GarageManager>.Instance.CarBoostDatabase;
            List<CarBoost> databaseBoosts = database.Boosts;

            List<CarBoost> candidates = new List<CarBoost>(databaseBoosts);

            // Remove the already added boosts from the candidate list
            for (int i = 0; i < boosts.Length; i++) {
                // List.Remove drops one matching entry and does nothing for entries that are not
                // in the list.
                candidates.Remove(boosts[i]);
            }

            // Make sure there are any boosts left to select
            if (candidates.Count == 0)
                return;
            
            // Select a random boost and add it to storage and UI
            CarBoost randomBoost = candidates[UnityEngine.Random.Range(0, candidates.Count)];
            AddBoost(randomBoost);

            // Show a message box with the rewarded boost to the player
            BoostRewardedMessageBoxContent messageBoxContent = global::RenviRel.Gui.MessageBox.MessageBox.Show<BoostRewardedMessageBoxContent>(RewardedMessageBoxContent);
            messageBoxContent.SetRewardedBoost(randomBoost);
        }

        /// <summary>
        /// Shared by purchase and free unlock: stores and saves the boost, refreshes, then pulses
        /// the slot now holding it. Refresh must come first, because FindSlotWithBoost matches on
        /// the CarBoost that Refresh writes into each slot display.
        /// </summary>
        void AddBoost(CarBoost boost) {
            CarBoostStorage boostStorage = Manager<GarageManager>.Instance.BoostStorage;

            boostStorage.AddBoost(boost);
            boostStorage.SaveToPlayerPrefs();

            Refresh();

            BoostSlotDisplay boostSlotDisplay = FindSlotWithBoost(boost);
            if (boostSlotDisplay != null)
                boostSlotDisplay.Pulsate();
        }

        /// <summary>
        /// Walks the storage slots by index. A filled slot gets its boost through SetCarBoost. An
        /// empty slot only has its icon cleared and keeps its previous CarBoost.
        /// </summary>
        void RefreshBoostSlotDisplays() {
            CarBoostStorage boostStorage = Manager<GarageManager>.Instance.BoostStorage;

            for (int i = 0; i < boostStorage.MaxSlots; i++) {
                BoostSlotDisplay display = BoostSlotDisplays[i];
                CarBoost boost = boostStorage.GetBoost(i);

                if (boost != null) {
                    display.SetCarBoost(boost);
                }
                else {
                    display.SpriteRendererIcon.sprite = null;
                }
            }
        }

        /// <summary>
        /// Returns the first slot display whose CarBoost is this boost by reference, or null if
        /// none is.
        /// </summary>
        BoostSlotDisplay FindSlotWithBoost(CarBoost boost) {
            for (int i = 0; i < BoostSlotDisplays.Length; i++) {
                BoostSlotDisplay display = BoostSlotDisplays[i];
                if (display.CarBoost == boost) {
                    return display;
                }
            }

            return null;
        }

        void RefreshBoostDisplays() {
            for (int i = 0; i < BoostDisplays.Length; i++) {
                BoostDisplay boostDisplay = BoostDisplays[i];
                boostDisplay.RefreshDisplay();
            }
        }

        public void Refresh() {
            RefreshBoostSlotDisplays();
            RefreshBoostDisplays();
        }

        public override void OnStacked() {
            Refresh();
        }

        void StartMission() {
            Management.OcMissionManager.StartMission(false);
        }
    }
}
