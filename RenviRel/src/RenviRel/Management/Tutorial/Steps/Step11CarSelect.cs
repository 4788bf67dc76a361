/*
 * Walks the player through the car selection menu as a chain of three clicks: next car, next car
 * again, then back. Each click handler unsubscribes itself before subscribing the next one, so
 * every press advances the chain exactly once. At each stage only the button being pointed at is
 * made interactable and the tooltip moves to it. The last handler hides the tooltip and starts the
 * tutorial outro. Every handler fetches the menu through GetMenu, so it relies on Menu still being
 * set from OnEnteredContext.
 */
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus.Garage;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
    public class Step11CarSelect : TutorialStep
    {
        public Step11CarSelect()
            : base(typeof(CarSelectionMenu))
        {
        }

        public override void OnEnteredContext()
        {
            base.OnEnteredContext();

            CarSelectionMenu csm = GetMenu<CarSelectionMenu>();

            // Only the first handler is attached here; the second and third are chained in by the
            // handlers themselves, so no stage can be skipped.
            csm.ButtonNextCar.OnClicked += OnButtonNextCarClickedFirst;
            string text = "Now take a look at the other\ntrucks. Press here";
            TutorialManager.ShowToolTip(text, csm.ButtonNextCar, new Vector2(0.89f, 0.63f), new Vector2(1f, 1f));
        }

        private void OnButtonNextCarClickedFirst(GuiComponent sender)
        {
            CarSelectionMenu csm = GetMenu<CarSelectionMenu>();

            // Swapping the subscription first means the next press on the same button reaches
            // OnButtonNextCarClickedSecond instead of running this method again.
            csm.ButtonNextCar.OnClicked -= OnButtonNextCarClickedFirst;
            csm.ButtonNextCar.OnClicked += OnButtonNextCarClickedSecond;

            TutorialManager.SetInteractableComponents(new GuiComponent[] {csm.ButtonNextCar});

            string text = "This is the best truck for racing.\nPress here.";
            TutorialManager.ShowToolTip(text, csm.ButtonNextCar, new Vector2(0.88f, 0.16f), new Vector2(1f, 1f));
        }

        private void OnButtonNextCarClickedSecond(GuiComponent sender)
        {
            CarSelectionMenu csm = GetMenu<CarSelectionMenu>();

            csm.ButtonNextCar.OnClicked -= OnButtonNextCarClickedSecond;
            csm.ButtonBack.OnClicked += OnButtonBackClicked;

            TutorialManager.SetInteractableComponents(new GuiComponent[] { csm.ButtonBack });

            string text = "This truck is your best option\nfor the destruction arena.\nNow let's return.";
            TutorialManager.ShowToolTip(text, csm.ButtonBack, new Vector2(0.89f, 0.63f), new Vector2(1f, 1f));
        }

        private void OnButtonBackClicked(GuiComponent sender)
        {
            CarSelectionMenu csm = GetMenu<CarSelectionMenu>();
            csm.ButtonBack.OnClicked -= OnButtonBackClicked;

            TutorialManager.HideToolTip();
            TutorialManager.ShowTutorialOutro();
        }

        /// <summary>
        /// This is the same single button the first tooltip points at; later stages replace the set
        /// themselves through SetInteractableComponents.
        /// </summary>
        public override GuiComponent[] GetInteractableComponents()
        {
            CarSelectionMenu csm = GetMenu<CarSelectionMenu>();
            return new GuiComponent[] {csm.ButtonNextCar};
        }
    }
}
