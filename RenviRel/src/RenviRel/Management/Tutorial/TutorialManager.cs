using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using RenviRel.Management.Tutorial.Steps;
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Management.Tutorial
{
    /// <summary>
    /// Runs the walkthrough: drives the current step from the menu changes and its context, blocks the GUI
    /// to the step's components and shows its tooltip. Its completion is saved.
    /// </summary>
    public class TutorialManager : Manager<TutorialManager>
    {
        private const string CompletedKey = "TUTORIAL_COMPLETED";

        /// <summary>
        /// The tooltip text; created under the manager when not set.
        /// </summary>
        public TextMesh ToolTip;

        private TutorialStep step;
        private bool isInContext;
        private bool blockadeEnabled;
        private GuiComponent[] interactableComponents;
        private GuiComponent highlighted;
        private Vector3 highlightedScale;

        public bool IsTutorialActive { get; private set; }

        public bool IsIntroPromptActive { get; private set; }

        public bool IsGuiBlockadeEnabled
        {
            get { return blockadeEnabled; }
        }

        /// <summary>
        /// Empty while the tooltip is hidden.
        /// </summary>
        public string ToolTipText
        {
            get { return ToolTip.text; }
        }

        protected override void AwakeManager()
        {
            if (ToolTip == null)
            {
                ToolTip = new GameObject("ToolTip").AddComponent<TextMesh>();
                ToolTip.transform.parent = transform;
            }
            HideToolTip();
            Manager<MenuManager>.Instance.OnMenuChanged += OnMenuChanged;
        }

        protected override void UpdateManager()
        {
            if (step == null)
                return;

            step.Update();
            bool inContext = step.IsInCorrectContext();
            if (inContext == isInContext)
                return;

            isInContext = inContext;
            if (inContext)
            {
                step.OnEnteredContext();
                SetInteractableComponents(step.GetInteractableComponents());
            }
            else
            {
                step.OnLeftContext();
            }
        }

        private void OnMenuChanged(ZalvaTor.Gui.Menu.Menu menu)
        {
            if (step != null)
                step.OnMenuActivated(menu);
        }

        #region Flow

        /// <summary>
        /// On a save that has not completed (or declined) the tutorial, asks whether to play it.
        /// </summary>
        public void ShowTutorialIntro()
        {
            if (IsTutorialActive || IsIntroPromptActive || PlayerPrefs.GetInt(CompletedKey) == 1)
                return;

            DefaultMessageBoxContent prompt = MessageBox.Show("Welcome to the arena!\nDo you want to play\nthe tutorial?", DefaultMessageBoxContent.MessageBoxOptions.YesNo);
            IsIntroPromptActive = true;
            prompt.OnClosed += () => IsIntroPromptActive = false;
            prompt.OnYesClicked += StartTutorial;
            prompt.OnNoClicked += SaveCompleted;
        }

        /// <summary>
        /// Asks whether to quit; yes ends the tutorial (it is offered again) and loads the main menu.
        /// </summary>
        public void ShowQuitTutorialPrompt()
        {
            MessageBox.Show("Do you want to quit\nthe tutorial?", DefaultMessageBoxContent.MessageBoxOptions.YesNo).OnYesClicked += () =>
            {
                EndTutorial();
                Manager<AwesomeCore>.Instance.LoadMainMenu();
            };
        }

        public void ShowTutorialOutro()
        {
            EndTutorial();
            SaveCompleted();
            MessageBox.Show("Well done, the tutorial\nis complete. Have fun\nin the arena!", DefaultMessageBoxContent.MessageBoxOptions.OK);
        }

        /// <summary>
        /// Makes the step current and gives it the top menu at once.
        /// </summary>
        public void SetStep(TutorialStep newStep)
        {
            HideToolTip();
            step = newStep;
            isInContext = false;
            step.OnMenuActivated(Manager<MenuManager>.Instance.ActiveMenu);
        }

        private void StartTutorial()
        {
            IsTutorialActive = true;
            Manager<MenuManager>.Instance.UseHardwareButtons = false;
            SetBlockadeEnabled(true);
            SetStep(new Step1Intro());
        }

        private void EndTutorial()
        {
            HideToolTip();
            step = null;
            IsTutorialActive = false;
            blockadeEnabled = false;
            SetInteractableComponents(null);
            Manager<MenuManager>.Instance.UseHardwareButtons = true;
        }

        private void SaveCompleted()
        {
            PlayerPrefs.SetInt(CompletedKey, 1);
            PlayerPrefs.Save();
        }

        #endregion

        #region Blockade

        /// <summary>
        /// While enabled, only the interactable components (if any are set) take presses.
        /// </summary>
        public void SetBlockadeEnabled(bool enabled)
        {
            blockadeEnabled = enabled;
            ApplyBlockade();
        }

        public void SetInteractableComponents(GuiComponent[] components)
        {
            interactableComponents = components;
            ApplyBlockade();
        }

        private void ApplyBlockade()
        {
            Manager<GuiManager>.Instance.SetBlockade(blockadeEnabled ? interactableComponents : null);
        }

        #endregion

        #region Tooltip

        /// <summary>
        /// Shows the text above the component, which is highlighted until restored.
        /// </summary>
        public void ShowToolTip(string text, GuiComponent component)
        {
            RestoreComponent(highlighted);
            highlighted = component;
            highlightedScale = component.transform.localScale;
            component.transform.localScale = highlightedScale * 1.2f;
            PlaceToolTip(text, component.transform.position, new Vector2(0.5f, 0f));
        }

        /// <summary>
        /// Shows the text at a viewport position of the GUI camera; pivot is the point of the text placed there.
        /// </summary>
        public void ShowToolTip(string text, GuiComponent component, Vector2 screenPos, Vector2 pivot)
        {
            PlaceToolTip(text, Manager<GuiManager>.Instance.GuiCamera.ViewportToWorldPoint(screenPos), pivot);
        }

        public void HideToolTip()
        {
            RestoreComponent(highlighted);
            ToolTip.text = string.Empty;
            ToolTip.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gives the highlighted component its normal look back.
        /// </summary>
        public void RestoreComponent(GuiComponent component)
        {
            if (highlighted == null || component != highlighted)
                return;

            highlighted.transform.localScale = highlightedScale;
            highlighted = null;
        }

        private void PlaceToolTip(string text, Vector3 position, Vector2 pivot)
        {
            position.z = ToolTip.transform.position.z;
            ToolTip.transform.position = position;
            // TextAnchor runs Upper/Middle/Lower, each Left/Center/Right.
            ToolTip.anchor = (TextAnchor)((2 - Mathf.RoundToInt(pivot.y * 2f)) * 3 + Mathf.RoundToInt(pivot.x * 2f));
            ToolTip.text = text;
            ToolTip.gameObject.SetActive(true);
        }

        #endregion
    }
}
