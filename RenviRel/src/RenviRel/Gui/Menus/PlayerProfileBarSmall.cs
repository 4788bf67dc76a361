/*
 * A compact profile bar that shows level, coins and VC amount, using the same pattern as
 * PlayerProfileBar: it reads the values on enable and follows the profile's events until disabled.
 * It has no static instance, title or billing check, so its shop button always opens the shop
 * menu.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Management.Statistics;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	public class PlayerProfileBarSmall : MonoBehaviour
	{
		#region Public Fields

		public TextMesh TextXP;
		public TextMesh TextCoins;
		public TextMesh TextVC;
	    public Button ButtonShop;
	    #endregion 
	
		#region Private Fields

		private PlayerProfile PlayerProfile;

		private bool isShuttingDown;
		
		#endregion
		
		#region Unity Methods / Instance Management

		private void Awake()
		{
			ButtonShop.OnClicked += OnButtonBuyCurrencyClicked;

			// Cached here because Awake precedes OnEnable, which binds events to this profile.
			PlayerProfile = PlayerProfile.Instance;
		}

		private void OnEnable () {
			BindEvents();
    		// Set directly on enable; the events only deliver changes made afterwards.
    		TextXP.text = PlayerProfile.Level.ToString();
    		TextCoins.text = PlayerProfile.Dollars.ToString();
			TextVC.text = PlayerProfile.VCAmount.ToString();
		}

		private void OnDisable () {
			UnbindEvents();
		}
		
		private void OnDollarsChanged (int newDollars) {
    		TextCoins.text = newDollars.ToString();
		}

		private void OnGearsChanged (int newGears) {
			TextVC.text = newGears.ToString();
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
	}
}
