/*
 * Shows one shop boost: it holds the CarBoost given by SetCarBoost, draws its icon and description
 * in RefreshDisplay, and turns a press of its buy button into its own OnClicked event carrying
 * itself. Ownership is read from the garage's boost storage on each refresh, so the owner must
 * call RefreshDisplay again after the storage changes.
 */
using RenviRel.Gameplay.Boosts;
using ZalvaTor.Gui.Components;
using UnityEngine;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using ZalvaTor.Core.Managers;

namespace RenviRel.Gui.Menus.BoostShop {
    public class BoostDisplay : GuiComponent {
        public SpriteRenderer SpriteRendererIcon;
        public SpriteRenderer SpriteRendererDescription;
        Color availableColor = Color.white;
        Color unavailableColor = Color.gray;

        public Button ButtonBuy;

        public delegate void ClickedEventHandler(BoostDisplay boostDisplay);
        public event ClickedEventHandler OnClicked;

        public CarBoost Boost { get; private set; }

        /// <summary>
        /// The buy button is hooked once here, so ButtonBuy must already be assigned when the
        /// object wakes.
        /// </summary>
        void Awake() {
            ButtonBuy.OnClicked += OnButtonBuyClicked;
        }

        public void SetCarBoost(CarBoost boost) {
            Boost = boost;
        }

        public void RefreshDisplay() {
            if (Boost == null)
                return;

            SpriteRendererIcon.sprite = Boost.Icon;
            SpriteRendererDescription.sprite = Boost.Description;

            CarBoostStorage boostStorage = Manager<GarageManager>.Instance.BoostStorage;
            // An owned boost hides the buy button and greys the icon. Both read the same storage,
            // so the two never disagree.
            bool availableToBuy = !boostStorage.ContainsBoost(Boost);

            ButtonBuy.gameObject.SetActive(availableToBuy);
            SpriteRendererIcon.color = (boostStorage.ContainsBoost(Boost)) ? unavailableColor : availableColor;
        }

        void OnButtonBuyClicked(GuiComponent sender) {
            if (OnClicked != null) {
                OnClicked(this);
            }
        }
    }
}
