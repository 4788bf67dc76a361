using UnityEngine;

namespace RenviRel.Shop.Gui
{
    /// <summary>
    /// A plate with a currency's icon (a sprite in the prefab) and an amount of it.
    /// </summary>
    public class CurrencyPlate : MonoBehaviour
    {
        public CurrencyType CurrencyType;
        public TextMesh TextAmount;

        private int amount;

        public int Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                TextAmount.text = value.ToString();
            }
        }
    }
}
