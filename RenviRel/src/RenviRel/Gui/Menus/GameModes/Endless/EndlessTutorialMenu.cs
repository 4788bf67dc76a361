/*
 * Pages through tutorial steps, each a child of TextsRoot, with one step visible at a time. Back
 * and next move between steps, and a start button on the last step closes the menu. Each stacking
 * restarts at the first step, and unstacking invokes OnClosed if it is set.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using UnityEngine;
using ZalvaTor.Gui.Menu;
using System.Collections.Generic;
using System;

namespace RenviRel.Gui.Menus.GameModes.Endless {
    public class EndlessTutorialMenu : Menu {
        public Button ButtonBack;
        public Button ButtonNext;
        public Button ButtonStart;
        public Transform TextsRoot;
        public TextMesh TextCurrentStep;

        List<Transform> texts;
        public List<Transform> GameServiceTexts;
        public Action OnClosed;
        /// <summary>
        /// -1 means no step has been shown yet, so SetTextIndex has nothing to hide the first time.
        /// </summary>
        int textIndex = -1;

        Transform CurrentText {
            get {
                // Null when there are no steps. SetTextIndex dereferences it, so TextsRoot needs
                // at least one child.
                return (texts != null && texts.Count > 0) ? texts[textIndex] : null;
            }
        }

        void Awake() {
            ButtonBack.OnClicked += OnButtonBackClicked;
            ButtonNext.OnClicked += OnButtonNextClicked;
            ButtonStart.OnClicked += OnButtonStartClicked;

            CacheTexts();
        }

        public override void OnStacked() {
            ButtonBack.gameObject.SetActive(true);
            ButtonNext.gameObject.SetActive(true);
            ButtonStart.gameObject.SetActive(false);

            SetTextIndex(0);
        }

        public override void OnUnstacked() {
            if (OnClosed != null) {
                OnClosed();
            }
        }

        void CacheTexts() {
            texts = new List<Transform>();
            // Enumerating a Transform yields its direct children in hierarchy order, and that
            // order sets the step order.
            foreach (Transform text in TextsRoot) {
                texts.Add(text);
            }
        }

        void SetTextIndex(int index) {
            if (textIndex != -1) {
                CurrentText.gameObject.SetActive(false);
            }

            textIndex = index;
            CurrentText.gameObject.SetActive(true);

            // Back shows from the second step on, next shows until the last step, and start shows
            // only on the last. With a single step, only start shows.
            ButtonBack.gameObject.SetActive(textIndex > 0);
            ButtonNext.gameObject.SetActive(textIndex < texts.Count - 1);
            ButtonStart.gameObject.SetActive(textIndex == texts.Count - 1);

            // Counted from 1, so index 2 of 5 steps reads 3/5.
            TextCurrentStep.text = string.Format("{0}/{1}", textIndex + 1, texts.Count);
        }

        void OnButtonBackClicked(GuiComponent sender) {
            SetTextIndex(textIndex - 1);
        }

        void OnButtonNextClicked(GuiComponent sender) {
            SetTextIndex(textIndex + 1);
        }

        void OnButtonStartClicked(GuiComponent sender) {
            Manager<MenuManager>.Instance.DeactivateMenu();
        }
    }
}
