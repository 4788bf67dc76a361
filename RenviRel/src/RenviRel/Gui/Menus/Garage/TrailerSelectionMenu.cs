/*
 * Shows one trailer slot from GarageManager.TrailerSlots at a time and lets the player browse, buy
 * or pick it. The buttons wired in Awake move trailerSlotIndex through SetTrailerSlotIndex, which
 * checks bounds, or start a purchase. Every path ends in RefreshTrailerSlot, which selects an
 * unlocked slot, spawns its trailer and name, and shows either the price box or the Next button.
 * OnEnable starts at the currently selected slot. The Next button needs both the caller's
 * showNextButton flag and an unlocked slot, so each refresh applies that rule again.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage
{
	/// <summary>
	/// Lets the player page through trailer slots, buy locked ones in either currency and pick
	/// unlocked ones.
	/// </summary>
	public class TrailerSelectionMenu : ZalvaTor.Gui.Menu.Menu
	{
		/// <summary>
		/// Picks which header SetHeaderType shows; None hides both.
		/// </summary>
		public enum HeaderType
		{
			None,
			Career,
			Endless
		}

		public Button ButtonBack;
		public Button ButtonNext;

		public SpriteRenderer HeaderCareer;
		public SpriteRenderer HeaderEndless;
		public Sprite PlayerProfileBarSprite;

		public TrailerDisplay TrailerDisplay;

		public Button ButtonPreviousTrailer;
		public Button ButtonNextTrailer;

		public TextMesh TextTrailerName;

		public PriceBox PriceBox;

		/// <summary>
		/// Zero-based index into GarageManager.TrailerSlots, kept in range by SetTrailerSlotIndex;
		/// OnEnable sets it to SlotNumber - 1, so slot numbers count from one.
		/// </summary>
		private int trailerSlotIndex;
		/// <summary>
		/// Holds the caller's wish for the Next button, apart from its actual visibility, so
		/// refreshes can show it again once a slot is unlocked.
		/// </summary>
		private bool showNextButton;

		/// <summary>
		/// Read anew each time, so it always follows trailerSlotIndex.
		/// </summary>
		public TrailerSlot TrailerSlot { get { return Manager<GarageManager>.Instance.TrailerSlots[trailerSlotIndex]; } }

		private void Awake()
		{
			ButtonBack.OnClicked += OnButtonBackClicked;
			ButtonNext.OnClicked += OnButtonNextClicked;
			// The arrows pass index ±1 without checking; SetTrailerSlotIndex drops a step past
			// either end.
			ButtonPreviousTrailer.OnClicked += sender => { SetTrailerSlotIndex(trailerSlotIndex - 1); };
			ButtonNextTrailer.OnClicked += sender => { SetTrailerSlotIndex(trailerSlotIndex + 1); };

			// Both boxes buy the same slot; only the currency differs.
			PriceBox.BoxCoins.Button.OnClicked += sender => { OnBuyClicked(CurrencyType.Dollars); };
			PriceBox.BoxVC.Button.OnClicked += sender => { OnBuyClicked(CurrencyType.VC); };
		}

		public override void OnStacked()
		{
			// Hidden by default, as in CarSelectionMenu; a caller sets them after activating.
			SetNextButtonVisible(false);
			SetHeaderType(HeaderType.None);
		}

		private void OnEnable()
		{
			PlayerProfileBar.Instance.SetTitleSprite(PlayerProfileBarSprite);

			// Starts at the selected trailer.
			trailerSlotIndex = Manager<GarageManager>.Instance.SelectedTrailerSlot.SlotNumber - 1;
			RefreshTrailerSlot();
		}

		public void SetHeaderType(HeaderType headerType)
		{
			HeaderCareer.gameObject.SetActive(headerType == HeaderType.Career);
			HeaderEndless.gameObject.SetActive(headerType == HeaderType.Endless);
		}

		public void SetNextButtonVisible(bool enabled)
		{
			showNextButton = enabled;
			// With enabled true on a locked slot the button stays hidden, and a later refresh
			// shows it once the slot is unlocked.
			ButtonNext.gameObject.SetActive(enabled && TrailerSlot.IsUnlocked);
		}

		private void OnButtonBackClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.DeactivateMenu();
		}

		private void OnButtonNextClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.ActivateMenu<BoostShopMenu>();
		}

		private void OnBuyClicked(CurrencyType currencyType)
		{
			// The view is redrawn only on success, so a failed purchase leaves the price box up.
			Manager<GarageManager>.Instance.BuyTrailerSlot(TrailerSlot, currencyType, (bool wasSuccessful) =>
			{
				if (wasSuccessful)
					RefreshTrailerSlot();
			});
		}

		private void SetTrailerSlotIndex(int index)
		{
			// With 3 slots, -1 and 3 are ignored and the view stays unchanged.
			if (index < 0 || index >= Manager<GarageManager>.Instance.TrailerSlots.Count)
				return;

			trailerSlotIndex = index;
			RefreshTrailerSlot();
		}

		private void RefreshTrailerSlot()
		{
			var garageManager = Manager<GarageManager>.Instance;
			var trailerSlot = TrailerSlot;

			// Browsing to an unlocked trailer selects it at once.
			if (trailerSlot.IsUnlocked)
				garageManager.SetSelectedTrailerSlot(trailerSlot);

			TrailerDisplay.SpawnTrailer(trailerSlot);
			TextTrailerName.text = trailerSlot.Trailer.name;

			ButtonNext.gameObject.SetActive(showNextButton && trailerSlot.IsUnlocked);
			// A locked slot shows its price box and hides Next; an unlocked one is already
			// selected above.
			PriceBox.gameObject.SetActive(!trailerSlot.IsUnlocked);
			if (!trailerSlot.IsUnlocked)
				PriceBox.SetProduct(garageManager.GetTrailerShopProduct(trailerSlot));

			// With 3 slots, index 0 hides the previous arrow and index 2 hides the next arrow.
			ButtonPreviousTrailer.gameObject.SetActive(trailerSlotIndex > 0);
			ButtonNextTrailer.gameObject.SetActive(trailerSlotIndex < garageManager.TrailerSlots.Count - 1);
		}
	}
}
