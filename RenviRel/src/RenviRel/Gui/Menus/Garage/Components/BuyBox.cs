using ZalvaTor.Gui.Components;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Name, price and icon of the selected product, with one buy button whose single callback is
	/// rebound for every selection.
	/// </summary>
	public class BuyBox : MonoBehaviour
	{
		public enum DisplayMode
		{
			LargeVertical
		}

		[System.Serializable]
		public class BuyBoxDisplay
		{
			public GameObject Root;
			public TextMesh TextName;
			public TextMesh TextPrice;
			public SpriteRenderer Icon;
		}

		/// <summary>
		/// One display per DisplayMode, in the enum's order.
		/// </summary>
		public BuyBoxDisplay[] Displays;
		public Button ButtonBuy;

		private DisplayMode displayMode;
		private System.Action buyEvent;

		private void Awake()
		{
			ButtonBuy.OnClicked += sender =>
			{
				if( buyEvent != null )
					buyEvent();
			};
		}

		public void SetDisplayMode( DisplayMode displayMode )
		{
			this.displayMode = displayMode;
			for( int i = 0; i < Displays.Length; ++i )
				Displays[ i ].Root.SetActive( i == (int)displayMode );
		}

		public BuyBoxDisplay GetDisplay( DisplayMode displayMode )
		{
			return Displays[ (int)displayMode ];
		}

		/// <summary>
		/// Replaces the callback that the buy button runs.
		/// </summary>
		public void BindBuyEvent( System.Action buyEvent )
		{
			this.buyEvent = buyEvent;
		}

		/// <summary>
		/// Shows the product, priced in dollars, in the current display and shows the buy button.
		/// </summary>
		public void SetProductInformation( ShopProduct product )
		{
			SetDisplayMode( displayMode );
			BuyBoxDisplay display = GetDisplay( displayMode );
			display.TextName.text = product.Name;
			display.TextPrice.text = product.PriceDollars.ToString();
			display.Icon.sprite = product.Icon;
			ButtonBuy.gameObject.SetActive( true );
		}

		/// <summary>
		/// Empties every display and hides the buy button.
		/// </summary>
		public void Clear()
		{
			foreach( BuyBoxDisplay display in Displays )
			{
				display.TextName.text = string.Empty;
				display.TextPrice.text = string.Empty;
				display.Icon.sprite = null;
			}

			ButtonBuy.gameObject.SetActive( false );
		}
	}
}
