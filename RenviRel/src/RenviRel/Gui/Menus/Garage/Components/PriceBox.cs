/*
 * Shows a product's dollar and VC prices in two boxes, hiding any box whose price is zero or
 * below; the price text is still written into a hidden box.
 */
using ZalvaTor.Gui.Components;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	public class PriceBox : MonoBehaviour
	{
		[System.Serializable]
		public class PriceBoxEntry
		{
			public Transform Root;
			public TextMesh TextMesh;
			public Button Button;

			public void SetPrice( int price )
			{
				// Writes the plain integer with no currency symbol or grouping.
				TextMesh.text = price.ToString();
			}
		}

		public PriceBoxEntry BoxCoins;
		public PriceBoxEntry BoxVC;

		public void SetProduct( ShopProduct shopProduct )
		{
			ConfigureBox( BoxCoins, shopProduct.PriceDollars, shopProduct.PriceDollars > 0 );
			ConfigureBox( BoxVC, shopProduct.PriceVC, shopProduct.PriceVC > 0 );
		}

		private void ConfigureBox( PriceBoxEntry priceBox, int price, bool enabled )
		{
			priceBox.Root.gameObject.SetActive( enabled );
			priceBox.SetPrice( price );
		}
	}
}
