using System;
using ZalvaTor.Gui.Components;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Counts down an owned upgrade's installation time, and offers to skip it for VC.
	/// </summary>
	public class PaywallTimer : MonoBehaviour
	{
		public delegate void PaywallTimerEventHandler( PaywallTimer timer );

		public event PaywallTimerEventHandler OnTimeReached;
		public event PaywallTimerEventHandler OnFastBuyClicked;

		public TextMesh TextTime;
		public TextMesh TextSkipPrice;
		public Button ButtonFastBuy;

		private PurchaseInformation information;

		public UpgradeGroup UpgradeGroup { get; private set; }
		public CarUpgrade Upgrade { get; private set; }

		private void Awake()
		{
			ButtonFastBuy.OnClicked += sender =>
			{
				if( OnFastBuyClicked != null )
					OnFastBuyClicked( this );
			};
		}

		/// <summary>
		/// Starts the countdown. The slot button is not needed: the timer sits at the group's TimerRoot.
		/// </summary>
		public void SetUpgrade( PurchaseInformation information, UpgradeGroup upgradeGroup, Button button )
		{
			this.information = information;
			UpgradeGroup = upgradeGroup;
			Upgrade = (CarUpgrade)information.Product;
			TextSkipPrice.text = Upgrade.PaywallSettings.SkipPriceVC.ToString();
		}

		private void Update()
		{
			TimeSpan remaining = information.RemainingTime;
			if( remaining <= TimeSpan.Zero )
			{
				// Raised once; the listener disposes of the timer.
				enabled = false;
				if( OnTimeReached != null )
					OnTimeReached( this );
				return;
			}

			TextTime.text = string.Format( "{0}:{1:00}:{2:00}", (int)remaining.TotalHours, remaining.Minutes, remaining.Seconds );
		}
	}
}
