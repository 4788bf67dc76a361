using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Management.CarManagement.Upgrading
{
    public class CarUpgrade : ShopProduct
    {
        public UpgradeLevels Levels;
        /// <summary>
        /// Wheel skins take this material directly; body skins are picked by SkinNumber instead.
        /// </summary>
        public Material Skin; // For BodySkin category. Defines which skin (i.e. material) to use.
        public CarSkinTarget SkinTarget; // For BodySkin category. Defines whether the skin is meant for entire car or wheels only.
        public int SkinNumber; // For BodySkin category. For savegame importing purposes.

        // Whether slot should be shown when the player owns the product.
        // BodySkins should only be selectable when there's a skin material defined.
        // Textures (patterns / liveries) cannot be selected and are automatically applied to the body skin.
        public bool IsSelectableWhenUnlocked
        {
            get
            {
                return Skin != null;
            }
        }
    }
}
