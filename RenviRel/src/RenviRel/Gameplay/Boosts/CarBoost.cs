using RenviRel.Cars.DerbyCar;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gameplay.Boosts
{
    /// <summary>
    /// A boost bought in the boost shop and applied to the player's car when it spawns.
    /// </summary>
    public abstract class CarBoost : ShopProduct
    {
        /// <summary>
        /// Shown under the icon in the boost shop.
        /// </summary>
        public Sprite Description;

        protected CarBoost()
        {
            // What the boost shop charges for a boost.
            PriceVC = BoostShopMenu.BoostPrice;
        }

        /// <summary>
        /// Changes the car for the race; car is null when the player's car is no DerbyCar.
        /// </summary>
        public abstract void ApplyToCar(DerbyCar car);
    }
}
