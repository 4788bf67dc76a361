/*
 * Holds the VirtualProducts that ShopManager indexes by ID when it awakes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Shop.VirtualProducts
{
    /// <summary>
    /// Serialized data store containing a list of VirtualProducts
    /// </summary>
    public class VirtualProductDatabase : ScriptableObject
    {
        public List<VirtualProduct> Products;
    }
}
