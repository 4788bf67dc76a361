/*
 * Garage screen for browsing car slots. carSlotIndex selects the slot behind CarSlot, and the
 * arrow buttons and the carousel all change it through SetCarSlotIndex, which calls RefreshCarSlot
 * to update the car model, stats, name, price box and buttons. Browsing onto an unlocked slot also
 * makes it the garage's selected slot, and a successful purchase of a locked slot refreshes the
 * view. On enable, the view resets to the garage's selected slot, and Next leads to trailer
 * selection or the boost shop depending on the mission.
 */
using System;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Components;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Shop;
using UnityEngine;
using ZalvaTor.Gameplay.Mission;

namespace RenviRel.Gui.Menus.Garage
{
	public class CarSelectionMenu : ZalvaTor.Gui.Menu.Menu
	{
		public enum HeaderType
		{
			None,
			Career,
			Endless
		}


		public Button ButtonBack;
		public Button ButtonUpgrade;
		public Button ButtonNext;

		public SpriteRenderer HeaderCareer;
		public SpriteRenderer HeaderEndless;
		public Sprite PlayerProfileBarSprite;

		public CarDisplay CarDisplay;
		public CarStatsDisplay CarStatsDisplay;

		public Button ButtonPreviousCar;
		public Button ButtonNextCar;

		public TextMesh TextCarName;

		public BuyCarMessageBoxContent BuyCarMessageBoxContent;

		/// <summary>
		/// The flag toggles whether car slot prices should be in vc or coins 
		/// in this menu. Needed because this menu is also used in endless and career.
		/// </summary>
		public bool UseDualCurrency = true;

		public PriceBox PriceBox;

		public Carousel Carousel;

		private int carSlotIndex;
		/// <summary>
		/// Remembered so RefreshCarSlot shows Next only when it is enabled and the current slot is
		/// unlocked.
		/// </summary>
		private bool showNextButton;

		/// <summary>
		/// Reads the garage's slot list on every access, so it follows the current carSlotIndex.
		/// </summary>
		public CarSlot CarSlot { get { return Manager<GarageManager>.Instance.CarSlots[carSlotIndex]; } }

		private void Awake()
		{
			ButtonBack.OnClicked += OnButtonBackClicked;
			ButtonUpgrade.OnClicked += OnUpgradeClicked;
			ButtonNext.OnClicked += OnButtonNextClicked;
			ButtonPreviousCar.OnClicked += OnButtonPreviousCarClicked;
			ButtonNextCar.OnClicked += OnButtonNextCarClicked;

			//Payment methods (Coins / VCs)
			PriceBox.BoxCoins.Button.OnClicked += sender => { OnBuyClicked(CurrencyType.Dollars); };
			PriceBox.BoxVC.Button.OnClicked += sender => { OnBuyClicked(CurrencyType.VC); };

			var carSlots = Manager<GarageManager>.Instance.CarSlots;

			// There is one carousel page per car slot, so page numbers and slot indices match.
			Carousel.SetTotalPages(carSlots.Count);
			Carousel.OnPageSelected += SetCarSlotIndex;
		}

		public override void OnStacked()
		{
			// Each stacking starts without a Next button or a header; callers set these
			// afterwards.
			SetNextButtonVisible(false);
			SetHeaderType(HeaderType.None);
		}

		private void OnEnable()
		{
			PlayerProfileBar.Instance.SetTitleSprite(PlayerProfileBarSprite);
			Reset();
		}

		public void SetHeaderType(HeaderType headerType)
		{
			HeaderCareer.gameObject.SetActive(headerType == HeaderType.Career);
			HeaderEndless.gameObject.SetActive(headerType == HeaderType.Endless);
		}

		private void OnButtonBackClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.DeactivateMenu();
		}

		private void OnBuyClicked(CurrencyType currencyType)
		{
			var garageManager = Manager<GarageManager>.Instance;
			var carSlot = CarSlot;
			// The view refreshes only on a successful purchase, which unlocks the slot and hides
			// its price box.
			garageManager.BuyCarSlot(carSlot, currencyType, (bool wasSuccessful) =>
			{
				if (wasSuccessful)
					RefreshCarSlot();
			});
		}

		private void OnButtonPreviousCarClicked(GuiComponent sender)
		{
			SetCarSlotIndex(carSlotIndex - 1);
		}

		private void OnButtonNextCarClicked(GuiComponent sender)
		{
			SetCarSlotIndex(carSlotIndex + 1);
		}

		private void SetCarSlotIndex(int index)
		{
			// Out-of-range indices are ignored, so the arrows cannot step past either end. An
			// unchanged index also returns early, so a carousel selection that repeats the current
			// slot does not refresh again.
			if (index < 0 || index >= Manager<GarageManager>.Instance.CarSlots.Count || index == carSlotIndex)
				return;

			carSlotIndex = index;
			RefreshCarSlot();
		}

		private void OnUpgradeClicked(GuiComponent sender)
		{
			var upgradeCarMenu = Manager<MenuManager>.Instance.ActivateMenu<CarUpgradeMenu>();
			upgradeCarMenu.SetCarSlot(CarSlot);
		}

		private void OnSlotSelectClicked(int carSlotNumber)
		{
			var garageManager = Manager<GarageManager>.Instance;
			garageManager.SetSelectedCarSlot(carSlotNumber);

			var mission = MissionManager.Mission;
			if (mission.UseTrailer)
			{
				var trailerSelectionMenu = Manager<MenuManager>.Instance.ActivateMenu<TrailerSelectionMenu>();
				trailerSelectionMenu.SetHeaderType(TrailerSelectionMenu.HeaderType.Career);
				trailerSelectionMenu.SetNextButtonVisible(true);
			}
			else
			{
				Manager<MenuManager>.Instance.ActivateMenu<BoostShopMenu>();
			}
		}

		private void RefreshCarSlot()
		{
			var garageManager = Manager<GarageManager>.Instance;

			// Only unlocked slots become the selected car, so browsing onto a locked slot keeps
			// the previous selection.
			if (CarSlot.IsUnlocked)
			{
				garageManager.SetSelectedCarSlot(CarSlot);
			}

			CarDisplay.SpawnCar(CarSlot);
			CarStatsDisplay.SetCarSlot(CarSlot);
			TextCarName.text = CarSlot.Car.name;

			PriceBox.gameObject.SetActive(!CarSlot.IsUnlocked);
			ButtonUpgrade.gameObject.SetActive(CarSlot.IsUnlocked);
			ButtonNext.gameObject.SetActive(showNextButton && CarSlot.IsUnlocked);

			PriceBox.gameObject.SetActive(!CarSlot.IsUnlocked);
			if (!CarSlot.IsUnlocked)
			{
				var shopProduct = garageManager.GetCarShopProduct(CarSlot);
				if (shopProduct != null)
				{
					PriceBox.SetProduct(shopProduct);
				}
			}

			// The arrows hide at the ends: with five slots, index 0 hides previous and index 4
			// hides next.
			ButtonPreviousCar.gameObject.SetActive(carSlotIndex > 0);
			ButtonNextCar.gameObject.SetActive(carSlotIndex < Manager<GarageManager>.Instance.CarSlots.Count - 1);


			Carousel.SetPage(carSlotIndex);
		}

		private void SetPriceBox(PriceBox priceBox, ShopProduct shopProduct)
		{
			priceBox.gameObject.SetActive(true);
			priceBox.SetProduct(shopProduct);
		}

		private void OnButtonNextClicked(GuiComponent sender)
		{
			var mission = MissionManager.Mission;

			// Missions that use a trailer go through trailer selection before the boost shop.
			if (mission.UseTrailer)
			{
				var trailerSelectionMenu = Manager<MenuManager>.Instance.ActivateMenu<TrailerSelectionMenu>();
				trailerSelectionMenu.SetHeaderType(TrailerSelectionMenu.HeaderType.Career);
				trailerSelectionMenu.SetNextButtonVisible(true);
			}
			else
			{
				Manager<MenuManager>.Instance.ActivateMenu<BoostShopMenu>();
			}
		}

		public void SetNextButtonVisible(bool enabled)
		{
			showNextButton = enabled;
			ButtonNext.gameObject.SetActive(enabled);
		}

		public void Reset()
		{
			var selectedCarSlot = Manager<GarageManager>.Instance.SelectedCarSlot;
			// Slot numbers are one-based, so slot 1 maps to index 0. RefreshCarSlot is called
			// explicitly because SetCarSlotIndex skips the refresh when the index is already
			// current.
			SetCarSlotIndex(selectedCarSlot.SlotNumber - 1);
			RefreshCarSlot();
		}
	}
}
