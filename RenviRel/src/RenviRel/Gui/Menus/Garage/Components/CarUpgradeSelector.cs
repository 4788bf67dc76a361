/*
 * Builds one clickable icon slot per upgrade from the garage upgrade database under five root
 * transforms, then keeps those slots in step with the selected car slot's purchases. SetCarSlot
 * stores the car and calls Reset, which sets each slot's overlay, enabled state, glow markers and
 * per-group paywall timer, then selects the first free upgrade it finds. Selecting an upgrade
 * fills the BuyBox and previews its stats and skin on the car, and buying through the BuyBox goes
 * through ShopManager, saves the car slot, reconfigures that slot and raises OnUpgradePurchased.
 * Paywall timers either expire or are skipped with VC, and then their group is reconfigured.
 * SelectedCarSlot must be set before Reset runs.
 */
using System.Collections.Generic;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Wrapper;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Gui;
using RenviRel.Gui.MessageBox;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Shop;
using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using RenviRel.Management.Statistics;

namespace RenviRel.Gui.Menus.Garage.Components
{
	public class CarUpgradeSelector : MonoBehaviour
	{
		/// <summary>
		/// Per-upgrade record tying together the created slot object, its button and icon, the
		/// overlay currently instantiated under it, and the group that owns it.
		/// </summary>
		public class UpgradeSlot
		{
			public Transform Transform;
			public Button Button;
			public SpriteRenderer IconSpriteRenderer;
			public GameObject OverlayPurchasable;
			public GameObject OverlayPurchased;
			public CarUpgrade Upgrade;
			public UpgradeGroup UpgradeGroup;
		}

		public delegate void UpgradeEventHandler( CarUpgrade upgrade );

		/// <summary>
		/// Raised at the end of OnBuyClicked, only after ShopManager reports a successful purchase.
		/// </summary>
		public event UpgradeEventHandler OnUpgradePurchased;

		/// <summary>
		/// Each group lists the root transforms it owns; Initialize maps those transforms to their
		/// group so that LinkUpgrades can find the group for EngineUpgrades, WheelUpgrades and the
		/// other roots.
		/// </summary>
		public List<UpgradeGroup> ButtonRootGroups;
		public CarStatsDisplay CarStatsDisplay;
		public CarSelector CarSelector;
		public GameObject BorderGlow;
		public GameObject BorderGlowSelected;
		public PaywallTimer PaywallTimer;

		public Transform EngineUpgrades;
		public Transform WheelUpgrades;
		public Transform ArmorUpgrades;
		public Transform BrakeUpgrades;
		public Transform SkinUpgrades;

		public BuyBox BuyBox;

		/// <summary>
		/// Filled by LinkUpgrades; the indexer lookups elsewhere throw KeyNotFoundException for an
		/// upgrade that was never linked to a slot.
		/// </summary>
		private Dictionary<CarUpgrade,UpgradeSlot> upgradeSlotsByUpgrade;
		/// <summary>
		/// Holds at most one timer per group; a second paywalled upgrade in the same group only
		/// logs a warning.
		/// </summary>
		private Dictionary<UpgradeGroup,PaywallTimer> paywallTimers;
		private Dictionary<Transform, UpgradeGroup> upgradeGroupsByTransform;
		private List<UpgradeGroup> upgradeGroups;
		private CarUpgrade selectedUpgrade;
		private bool initialized = false;
		/// <summary>
		/// borderGlow marks the current selection, while the two selected-glow instances mark the
		/// car's equipped body skin and wheel skin.
		/// </summary>
		private GameObject borderGlow;
		private GameObject borderGlowSelectedBody;
		private GameObject borderGlowSelectedWheels;

		public Sprite SpriteSelect;
		public GameObject UpgradeSlotPurchasable;
		public GameObject UpgradeSlotPurchased;

		/// <summary>
		/// Assigning goes through SetSelectedUpgrade, so it also refreshes the BuyBox, glow and car
		/// preview; reading returns the field only.
		/// </summary>
		public CarUpgrade SelectedUpgrade
		{
			get{ return selectedUpgrade; }
			set{ SetSelectedUpgrade( value ); }
		}

		private CarSlot SelectedCarSlot { get; set; }

		private void Awake()
		{
			// Reset also initializes on demand, so the flag keeps the lookup tables, slots and
			// glow instances from being built twice.
			if( !initialized )
				Initialize();
		}

		private void Initialize()
		{
			upgradeGroupsByTransform = new Dictionary<Transform, UpgradeGroup>();
			paywallTimers = new Dictionary<UpgradeGroup, PaywallTimer>();
			upgradeSlotsByUpgrade = new Dictionary<CarUpgrade, UpgradeSlot>();

			upgradeGroups = new List<UpgradeGroup>();
			// The transform-to-group map must exist before LinkUpgrades runs. If one transform is
			// listed by two groups, the later group wins.
			for( int i = 0; i < ButtonRootGroups.Count; ++i )
			{
				UpgradeGroup group = ButtonRootGroups[ i ];
				for( int j = 0; j < group.Transforms.Count; ++j )
				{
					Transform transform = group.Transforms[ j ];
					upgradeGroupsByTransform[ transform ] = group;
				}

				upgradeGroups.Add( group );
			}

			GarageManager manager = Manager<GarageManager>.Instance;
			CarUpgradeDatabase database = manager.CarUpgradeDatabase;
			LinkUpgrades( EngineUpgrades, database.Engine );
			LinkUpgrades( WheelUpgrades, database.Wheels );
			LinkUpgrades( ArmorUpgrades, database.Armor );
			LinkUpgrades( BrakeUpgrades, database.Brakes );
			LinkUpgrades( SkinUpgrades, database.Skins );

			borderGlow = CreateBorderGlow( BorderGlow );
			borderGlowSelectedBody = CreateBorderGlow( BorderGlowSelected );
			// Body and wheels each get their own instance of the same prefab, so both equipped
			// skins can be marked at once.
			borderGlowSelectedWheels = CreateBorderGlow( BorderGlowSelected );

			initialized = true;
		}

		private GameObject CreateBorderGlow( GameObject prefab )
		{
			GameObject instance = Instantiate( prefab );
			instance.transform.parent = transform;
			// Assigning a parent keeps the world scale, so the prefab's local scale is restored
			// afterwards; the layer is set to GuiManager's GUI layer.
			instance.transform.localScale = prefab.transform.localScale;
			instance.layer = Manager<GuiManager>.Instance.GuiLayer;

			return instance;
		}

		private void PlaceBorderGlow( GameObject borderGlow, UpgradeSlot slot )
		{
			borderGlow.SetActive( true );
			Button button = slot.Button;
			borderGlow.transform.position = button.transform.position;
			// Shifts the glow 0.1 units along its negative forward axis, so it does not share the
			// button icon's exact position.
			borderGlow.transform.position -= borderGlow.transform.forward * 0.1f;
			// Parenting happens after positioning and keeps the world position, so the glow stays
			// at the button and follows the slot afterwards.
			borderGlow.transform.parent = slot.Transform;
		}

		private void DisableBorderGlows()
		{
			borderGlow.SetActive( false );
			borderGlowSelectedBody.SetActive( false );
			borderGlowSelectedWheels.SetActive( false );
		}

		/// <summary>
		/// For each upgrade, creates a child named index_Name at the root's origin with identity
		/// rotation and unit scale. For example, three engine upgrades give 0_, 1_ and 2_ prefixes.
		/// The upgrade is appended to the group's list in array order, so a group that owns several
		/// roots collects upgrades from each.
		/// </summary>
		private void LinkUpgrades( Transform root, CarUpgrade[] upgrades )
		{
			if( !upgradeGroupsByTransform.ContainsKey( root ) )
			{
				Debug.LogWarning( "Unable to find button group for root " + root.name + "." );
				return;
			}

			UpgradeGroup group = upgradeGroupsByTransform[ root ];
			if( group.Upgrades == null )
				group.Upgrades = new List<CarUpgrade>();

			GuiManager guiManager = Manager<GuiManager>.Instance;
			for( int i = 0; i < upgrades.Length; ++i )
			{
				CarUpgrade upgrade = upgrades[ i ];

				GameObject slot = new GameObject( i + "_" + upgrade.Name );
				slot.layer = guiManager.GuiLayer;
				var trans = slot.transform;
				trans.parent = root;
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;

				SpriteRenderer spriteRenderer = slot.AddComponent<SpriteRenderer>();
				spriteRenderer.sprite = upgrade.Icon;

				Button button = slot.AddComponent<Button>();
				// The upgrade variable is declared inside the loop, so each lambda captures its
				// own upgrade.
				button.OnClicked += sender => SetSelectedUpgrade( upgrade );

				group.Upgrades.Add( upgrade );
				var upgradeSlot = new UpgradeSlot
				{
					Transform = trans,
					Button = button,
					IconSpriteRenderer = spriteRenderer,
					Upgrade = upgrade,
					UpgradeGroup = group
				};
				// If one upgrade appears twice, the later slot replaces the earlier one here,
				// although the group list keeps both entries.
				upgradeSlotsByUpgrade[ upgrade ] = upgradeSlot;
			}

			GuiComponent guiComponent = root.GetComponent<GuiComponent>();
			if( guiComponent != null )
				guiComponent.Refresh();
		}

		public void Reset()
		{
			if( !initialized )
				Initialize();

			ConfigureUpgradeButtons();
			SelectNextAvailableUpgrade();

			// Binding last leaves the buy button on OnBuyClicked whichever path the selection step
			// took, including ClearSelection.
			BuyBox.BindBuyEvent( OnBuyClicked );
		}

		private void ConfigureUpgradeButtons()
		{
			// Glows are turned off and timers destroyed first, so only the current car's state is
			// rebuilt. A locked car greys out every slot and stops there.
			DisableBorderGlows();
			DisposePaywallTimers();

			if( !SelectedCarSlot.IsUnlocked )
			{
				DisableButtons();
				return;
			}

			foreach( UpgradeGroup upgradeGroup in upgradeGroups )
				ConfigureUpgradeButtons( upgradeGroup );
		}

		private void ConfigureUpgradeButtons( UpgradeGroup group )
		{
			foreach( var upgrade in group.Upgrades )
				ConfigureUpgradeButton( upgrade );
		}

		private void ConfigureUpgradeButton( CarUpgrade upgrade )
		{
			UpgradeSlot upgradeSlot = upgradeSlotsByUpgrade[ upgrade ];
			Button button = upgradeSlot.Button;

			// purchased comes from the car slot and available from the shop for this car's ShopID.
			// An owned upgrade that is not yet available is waiting behind a paywall.
			bool purchased = SelectedCarSlot.HasUpgrade( upgrade );
			ShopManager shopManager = Manager<ShopManager>.Instance;
			bool available = shopManager.IsAvailable( upgrade, SelectedCarSlot.ShopID );

			if( purchased )
			{
				if( upgradeSlot.OverlayPurchasable != null )
					Destroy( upgradeSlot.OverlayPurchasable );
				if( upgradeSlot.OverlayPurchased == null )
				{
					GameObject gameObject = Instantiate( UpgradeSlotPurchased );
					gameObject.transform.parent = upgradeSlot.Transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localRotation = Quaternion.identity;
					gameObject.transform.localScale = Vector3.one;

					upgradeSlot.OverlayPurchased = gameObject;
				}
				
				if( !available )
				{
					UpgradeGroup group = upgradeSlot.UpgradeGroup;
					bool hasTimer = paywallTimers.ContainsKey( group );

					// A timer is created only if purchase information exists and the group has no
					// timer yet; the other two cases only log.
					PurchaseInformation information = shopManager.GetPurchaseInformation( upgrade, SelectedCarSlot.ShopID );
					if( information == null )
						Debug.LogWarning("Can't set PaywallTimer for upgrade " + upgrade.Name + " because no associated PurchaseInformation could be found.");
					else if( hasTimer )
					{
						Debug.LogWarning( "Upgrade " + upgrade.Name + " has a paywall but another paywall timer is already active in upgrade group " + group.Name + "." );
					}
					else
					{
						// The timer is placed under the group's TimerRoot with a reset local
						// transform, and its expiry and skip events come back to this selector.
						var timer = Instantiate( PaywallTimer );
						timer.transform.parent = group.TimerRoot;
						timer.transform.localPosition = Vector3.zero;
						timer.transform.localRotation = Quaternion.identity;
						timer.transform.localScale = Vector3.one;
						timer.SetUpgrade( information, group, button );
						timer.OnTimeReached += OnPaywallTimeReached;
						timer.OnFastBuyClicked += OnPaywallFastBuyClicked;
						paywallTimers[ group ] = timer;
					}
				}
			}
			else
			{
				if( upgradeSlot.OverlayPurchasable == null )
				{
					GameObject gameObject = Instantiate( UpgradeSlotPurchasable );
					gameObject.transform.parent = upgradeSlot.Transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localRotation = Quaternion.identity;
					gameObject.transform.localScale = Vector3.one;

					upgradeSlot.OverlayPurchasable = gameObject;
				}

				if( upgradeSlot.OverlayPurchased != null )
					Destroy( upgradeSlot.OverlayPurchased );
			}

			// PlaceBorderGlow moves a single instance, so only one slot per skin target can carry
			// the equipped marker.
			if( SelectedCarSlot.SelectedBodySkin == upgrade )
				PlaceBorderGlow( borderGlowSelectedBody, upgradeSlot );
			else if( SelectedCarSlot.SelectedWheelsSkin == upgrade )
				PlaceBorderGlow( borderGlowSelectedWheels, upgradeSlot );

			// Upgrades that are selectable when unlocked always stay enabled. Others are greyed
			// only when owned and available: purchased=true with available=true gives disabled,
			// purchased=true with available=false (paywalled) stays enabled, and not purchased
			// stays enabled.
			if( upgrade.IsSelectableWhenUnlocked )
				SetButtonEnabled( button, true );
			else
				SetButtonEnabled( button, !( purchased && available ) );
		}

		public void SetButtonEnabled( Button button, bool enabled, bool allowSelectNextUpgrade = true )
		{
			// The slot needs both a SpriteRenderer and a Collider. Grey tint plus a disabled
			// collider make the icon unclickable.
			var spriteRenderer = button.GetComponent<SpriteRenderer>();
			spriteRenderer.color = enabled ? Color.white : Color.gray;
			button.GetComponent<Collider>().enabled = enabled;

			// Disabling the selected upgrade's button moves the selection on; DisableButtons
			// passes false because it clears the selection itself.
			if( allowSelectNextUpgrade && selectedUpgrade != null )
			{
				UpgradeSlot upgradeSlot = upgradeSlotsByUpgrade[ selectedUpgrade ];
				if( !enabled && button == upgradeSlot.Button )
					SelectNextAvailableUpgrade();
			}
		}

		public void SetCarSlot( CarSlot carSlot )
		{
			SelectedCarSlot = carSlot;

			Reset();
		}

		private void SetSelectedUpgrade( CarUpgrade upgrade )
		{
			selectedUpgrade = upgrade;

			ShopManager shopManager = Manager<ShopManager>.Instance;
			bool hasUpgrade = SelectedCarSlot.HasUpgrade( upgrade );
			bool isPurchased = shopManager.IsPurchased( upgrade, SelectedCarSlot.ShopID );

			// Owned upgrades that are not selectable when unlocked leave the BuyBox untouched.
			// Owned skins show Owned, hide the buy button and equip at once, and the bound action
			// re-equips the skin.
			if( hasUpgrade && isPurchased )
			{
				// Display a box that won't trigger purchasing, but will change the selected skin.
				if( upgrade.IsSelectableWhenUnlocked )
				{
					// Display box
					BuyBox.SetDisplayMode( BuyBox.DisplayMode.LargeVertical );
					BuyBox.BuyBoxDisplay buyBoxDisplay = BuyBox.GetDisplay( BuyBox.DisplayMode.LargeVertical );
					buyBoxDisplay.TextName.text = upgrade.Name;
					buyBoxDisplay.TextPrice.text = "Owned";

					BuyBox.BindBuyEvent( () => SetSelectedSkin( upgrade ) );
					BuyBox.ButtonBuy.gameObject.SetActive( false );

					SetSelectedSkin( upgrade );
				}
			}
			else
			{
				BuyBox.SetProductInformation( upgrade );
				BuyBox.BindBuyEvent( OnBuyClicked );
			}

			UpgradeSlot slot = upgradeSlotsByUpgrade[ upgrade ];
			PlaceBorderGlow( borderGlow, slot );

			CarSelector.ResetBodySkin();
			CarStatsDisplay.ShowUpgradeEffects( upgrade );
			if( upgrade.Skin != null )
			{
				AdvancedCarVisuals visuals = CarSelector.GetCarVisuals();
				if( visuals != null )
				{
					switch( upgrade.SkinTarget )
					{
						case CarSkinTarget.Body:
							// SkinNumber is 1-based: SkinNumber 1 picks visuals.Skins[0]. Wheel
							// skins use the upgrade's own Skin instead.
							visuals.SetBodySkin( visuals.Skins[ upgrade.SkinNumber - 1 ] );
							break;
						case CarSkinTarget.Wheels:
							visuals.SetWheelSkin( upgrade.Skin );
							break;
					}
				}
			}
		}

		private void SelectNextAvailableUpgrade()
		{
			// Picks the first slot the dictionary enumerates that is not owned, not selectable
			// when unlocked, and not in a group with a running timer. If none matches or the car
			// is locked, the selection is cleared.
			if( SelectedCarSlot.IsUnlocked )
			{
				foreach( UpgradeSlot slot in upgradeSlotsByUpgrade.Values )
				{
					CarUpgrade upgrade = slot.Upgrade;
					UpgradeGroup group = slot.UpgradeGroup;
					bool hasPaywallTimer = paywallTimers.ContainsKey( group );
					bool hasUpgrade = SelectedCarSlot.HasUpgrade( upgrade );
					if( !hasUpgrade && !upgrade.IsSelectableWhenUnlocked && !hasPaywallTimer )
					{
						SetSelectedUpgrade( upgrade );
						return;
					}
				}
			}

			ClearSelection();
		}

		public void DisableButtons()
		{
			DisableBorderGlows();
			// Removes both overlays and greys every slot. allowSelectNextUpgrade is false so no
			// reselection happens midway.
			foreach( UpgradeSlot slot in upgradeSlotsByUpgrade.Values )
			{
				if( slot.OverlayPurchasable )
					Destroy( slot.OverlayPurchasable );
				if( slot.OverlayPurchased )
					Destroy( slot.OverlayPurchased );
				SetButtonEnabled( slot.Button, false, false );
			}

			ClearSelection();
		}

		public void ClearSelection()
		{
			BuyBox.Clear();

			selectedUpgrade = null;
			// Hides only the selection glow; the equipped-skin glows are left as they are.
			borderGlow.gameObject.SetActive( false );
		}

		private void OnBuyClicked()
		{
			if( selectedUpgrade == null )
				return;

			// Kept in a local because ConfigureUpgradeButton below can move selectedUpgrade, yet
			// the later steps and the event must refer to the bought upgrade.
			CarUpgrade upgrade = selectedUpgrade;
			ShopManager shopManager = Manager<ShopManager>.Instance;
			// Affordability is checked in dollars before Purchase; a shortfall shows the
			// insufficient-currency box and changes nothing.
			if( !shopManager.CanPlayerAfford( upgrade, CurrencyType.Dollars ) )
			{
				MessageBox.MessageBox.ShowInsufficientCurrency( CurrencyType.Dollars );
				return;
			}

			bool success = shopManager.Purchase( upgrade, SelectedCarSlot.ShopID, CurrencyType.Dollars );

			if( !success )
			{
				Debug.LogWarning( "Purchase of upgrade with id \"" + upgrade.ID + "\" was unsuccessful." );
				return;
			}

			Debug.Log( "Bought " + SelectedUpgrade.Name + " for " + SelectedUpgrade.PriceDollars );
			bool selectNextUpgrade = true;

			SelectedCarSlot.AddUpgrade( upgrade );
			// Only when the upgrade is usable at once are skins equipped and a skin kept selected;
			// other upgrades are greyed out, which moves the selection to the next free upgrade.
			// Otherwise a paywall timer appears and the selection moves on too.
			if( shopManager.IsAvailable( upgrade, SelectedCarSlot.ShopID ) )
			{
				switch( upgrade.SkinTarget )
				{
					case CarSkinTarget.Body:
						SelectedCarSlot.SelectedBodySkin = SelectedUpgrade;
						break;

					case CarSkinTarget.Wheels:
						SelectedCarSlot.SelectedWheelsSkin = SelectedUpgrade;
						break;
				}

				selectNextUpgrade = false;
			}

			// Persists the added upgrade and any equipped skin before the slot is reconfigured;
			// that reconfiguration greys the slot or creates its paywall timer.
			SelectedCarSlot.SaveToPlayerPrefs();
			CarStatsDisplay.Reset();
			CarSelector.ResetBodySkin();
			ConfigureUpgradeButton( upgrade );

			if( selectNextUpgrade )
				SelectNextAvailableUpgrade();
			else if( upgrade.IsSelectableWhenUnlocked )
				SetSelectedUpgrade( upgrade );

			if( OnUpgradePurchased != null )
				OnUpgradePurchased( upgrade );
		}

		private void DisposePaywallTimer( PaywallTimer timer )
		{
			// Removes the entry by the timer's own UpgradeGroup, so a later
			// ConfigureUpgradeButtons can create a new timer for that group.
			Destroy( timer.gameObject );
			paywallTimers.Remove( timer.UpgradeGroup );
		}

		private void DisposePaywallTimers()
		{
			List<PaywallTimer> timers = new List<PaywallTimer>( paywallTimers.Values );
			// Every timer object is destroyed, then the map is emptied in one step.
			for( int i = 0; i < timers.Count; ++i )
				Destroy( timers[ i ].gameObject );

			paywallTimers.Clear();
		}

		private void OnPaywallTimeReached( PaywallTimer timer )
		{
			UpgradeGroup group = timer.UpgradeGroup;
			// Disposing first frees the group's timer slot, so reconfiguring the group can start a
			// timer for another owned upgrade in it that is still unavailable.
			DisposePaywallTimer( timer );
			ConfigureUpgradeButtons( group );
			CarStatsDisplay.Reset();

			if( selectedUpgrade == null )
				SelectNextAvailableUpgrade();

			// Reapplies the selection's effects after the stats display reset, whether the
			// selection is new or kept.
			if( selectedUpgrade != null )
				CarStatsDisplay.ShowUpgradeEffects( selectedUpgrade );
		}

		private void OnPaywallFastBuyClicked( PaywallTimer timer )
		{
			PlayerProfile playerProfile = PlayerProfile.Instance;
			int cost = timer.Upgrade.PaywallSettings.SkipPriceVC;
			// The skip price comes from the upgrade's paywall settings, and the check is made
			// against the player's VC balance.
			if( playerProfile.VCAmount < cost )
			{
				MessageBox.MessageBox.ShowInsufficientCurrency( CurrencyType.VC );
				return;
			}

			// Records a GameAnalytics sink of the cost under DIAMONDS with the upgrade ID, then
			// deducts the VC and saves the profile before marking the paywall averted.
			GA_Wrapper.AddResourceEvent( GAResourceFlowType.Sink, "DIAMONDS", cost, "speedup", timer.Upgrade.ID );
			playerProfile.VCAmount -= cost;
			playerProfile.Save();

			CarUpgrade upgrade = timer.Upgrade;
			ShopManager shopManager = Manager<ShopManager>.Instance;
			PurchaseInformation information = shopManager.GetPurchaseInformation( upgrade, SelectedCarSlot.ShopID );
			information.PaywallAverted = true;
			information.Save();

			// Skins are equipped and selected before the normal expiry path removes the timer and
			// reconfigures the group.
			if( upgrade.Skin != null )
			{
				SetSelectedSkin( upgrade );
				SetSelectedUpgrade( upgrade );
			}

			OnPaywallTimeReached( timer );
		}

		private void SetSelectedSkin( CarUpgrade upgrade )
		{
			// Does nothing for upgrades without a skin. Otherwise it equips the skin, saves the
			// car, and reconfigures the slot so the equipped glow moves to it.
			if( upgrade.Skin == null )
				return;

			switch( upgrade.SkinTarget )
			{
				case CarSkinTarget.Body:
					SelectedCarSlot.SetSelectedBodySkin( upgrade );
					break;
				case CarSkinTarget.Wheels:
					SelectedCarSlot.SetSelectedWheelsSkin( upgrade );
					break;
			}

			SelectedCarSlot.SaveToPlayerPrefs();
			CarStatsDisplay.Reset();
			ConfigureUpgradeButton( upgrade );
		}

		public UpgradeSlot GetUpgradeSlot( CarUpgrade upgrade )
		{
			// Returns null instead of throwing for an upgrade that has no slot.
			if( !upgradeSlotsByUpgrade.ContainsKey( upgrade ) )
				return null;

			return upgradeSlotsByUpgrade[ upgrade ];
		}

		public PaywallTimer GetPaywallTimer( UpgradeGroup upgradeGroup )
		{
			// Returns null when the group has no running timer.
			if( !paywallTimers.ContainsKey( upgradeGroup ) )
				return null;

			return paywallTimers[ upgradeGroup ];
		}
	}
}
