/*
 * Shows the player's level, dollars and VC amount. It reads the values when enabled, then follows
 * the profile's change events until disabled. The static Instance points to whichever bar last
 * called AssignInstance, from its own Awake or from the main menu's OnEnable. A buy-currency
 * button opens the shop and is hidden when billing is unavailable.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	public class PlayerProfileBar : MonoBehaviour {
		
		#region Public Fields

		public TextMesh TextXP;
		public TextMesh TextMoney;
		public TextMesh TextGears;
		public Button ButtonBuyCurrency;
	    #endregion 

		#region Private Fields

		/// <summary>
		/// Cached in Awake; OnEnable and the event bindings use this reference.
		/// </summary>
		private PlayerProfile PlayerProfile;
		public SpriteRenderer Title;
		public BoostBar BoostBar; 
		private SpriteRenderer[] boostSpriteRenderers;

		private bool isShuttingDown;

		#endregion
		
		private static PlayerProfileBar instance;

		/// <summary>
		/// Holds the last bar that called AssignInstance; this class never clears it.
		/// </summary>
		public static PlayerProfileBar Instance { get { return instance; } }
		
		#region Unity Methods / Instance Management

		private void Awake()
		{
			AssignInstance();

			ButtonBuyCurrency.OnClicked += OnButtonBuyCurrencyClicked;

			var shopManager = Manager<ShopManager>.Instance; 
			
			if (!shopManager.IsBillingEnabled()) {
				ButtonBuyCurrency.gameObject.SetActive(false);
			}

			// Awake runs before OnEnable on the same object, so the profile is cached before the
			// events are bound.
			PlayerProfile = PlayerProfile.Instance;
		}

		public void Start()
		{
		}
		
		private void OnEnable ()
		{
			BindEvents();
    		// The current values are set here because the events only report later changes.
    		TextXP.text = PlayerProfile.Level.ToString();
    		TextMoney.text = PlayerProfile.Dollars.ToString();
			TextGears.text = PlayerProfile.VCAmount.ToString();
		}

		public void AssignInstance() {
			instance = this;
		}

		private void OnDisable () {
			UnbindEvents();
		}
		
		private void OnDollarsChanged (int newDollars) {
    		TextMoney.text = newDollars.ToString();
		}

		private void OnGearsChanged (int newGears) {
			TextGears.text = newGears.ToString();
		}
		
		private void OnLeveledUp (int oldLevel, int newLevel) {
			TextXP.text = newLevel.ToString();
		}
	    #endregion 

		private void BindEvents() {
    		PlayerProfile.OnDollarsChanged += OnDollarsChanged;
			PlayerProfile.OnVCChanged += OnGearsChanged;
			PlayerProfile.OnLeveledUp += OnLeveledUp;
		}

		private void UnbindEvents() {
			// Don't do stuff when the app is closing, because the managers will be destroyed before this event is called.
			if (isShuttingDown) return;
			
    		PlayerProfile.OnDollarsChanged -= OnDollarsChanged;
			PlayerProfile.OnVCChanged -= OnGearsChanged;
			PlayerProfile.OnLeveledUp -= OnLeveledUp;
		}

		private void OnApplicationQuit()
		{
			isShuttingDown = true;
		}

		#region Button Events

		private void OnButtonBuyCurrencyClicked(GuiComponent sender) {
			var manager = Manager<MenuManager>.Instance;
			manager.ActivateMenu<ShopMenu>();
		}

		#endregion

	    #region Public methods	
		
		/// <summary>
		/// Replaces the sprite of the title renderer.
		/// </summary>
		public void SetTitleSprite(Sprite sprite) {
			Title.sprite = sprite;
		}
		
		#endregion
	}
}
