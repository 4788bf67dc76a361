using System.Collections.Generic;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using UnityEngine;

namespace RenviRel.Gui.Menus.Shop
{
	/// <summary>
	/// The currency shop: one buy button per virtual product, showing its title and its store price.
	/// </summary>
	public class ShopMenu : ZalvaTor.Gui.Menu.Menu
	{
		public Button ButtonBack;
		public Transform ProductsRoot;
		/// <summary>
		/// A button with a SpriteRenderer for the product's title and a TextMesh child for its price.
		/// </summary>
		public Button ProductButtonPrefab;
		public float ProductSpacing = 1.2f;

		private List<VirtualProduct> products;
		private List<Button> productButtons;

		private void Awake()
		{
			ButtonBack.OnClicked += sender => { Manager<MenuManager>.Instance.DeactivateMenu(); };

			products = Manager<ShopManager>.Instance.VirtualProductDatabase.Products;
			productButtons = new List<Button>();
			for (int i = 0; i < products.Count; i++)
			{
				VirtualProduct product = products[i];

				Button button = Instantiate(ProductButtonPrefab);
				button.name = product.ID;
				button.transform.parent = ProductsRoot;
				// Centred on the root, e.g. three buttons at -1.2, 0 and 1.2.
				button.transform.localPosition = Vector3.right * (i - (products.Count - 1) / 2f) * ProductSpacing;
				button.transform.localRotation = Quaternion.identity;
				button.transform.localScale = Vector3.one;
				button.GetComponent<SpriteRenderer>().sprite = product.SpriteTitle;
				button.OnClicked += sender => { product.Buy(); };

				productButtons.Add(button);
			}
		}

		/// <summary>
		/// Prices come from the store, so they are read again each time the shop opens.
		/// </summary>
		public override void OnStacked()
		{
			for (int i = 0; i < products.Count; i++)
				productButtons[i].GetComponentInChildren<TextMesh>().text = products[i].Price;
		}

		/// <summary>
		/// Blocks the shop's buttons while a store purchase runs.
		/// </summary>
		public void SetUserControlEnabled(bool enabled)
		{
			ButtonBack.GetComponent<Collider>().enabled = enabled;
			foreach (Button button in productButtons)
				button.GetComponent<Collider>().enabled = enabled;
		}
	}
}
