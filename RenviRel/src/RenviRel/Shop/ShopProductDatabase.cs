using UnityEngine;
using System.Collections.Generic;

namespace RenviRel.Shop
{
    /// <summary>
	/// Database of shop products.
	/// </summary>
	public class ShopProductDatabase : ScriptableObject
	{
		/// <summary>
		/// A list of shop products.
		/// </summary>
		public List<ShopProduct> Products;
	}
}
