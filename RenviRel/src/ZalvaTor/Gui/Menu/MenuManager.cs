using System;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;

namespace ZalvaTor.Gui.Menu
{
    /// <summary>
    /// Keeps a stack of menus: only the top one is active. Escape pops the top menu, or opens the pause menu
    /// while a game mode runs.
    /// </summary>
    public class MenuManager : Manager<MenuManager>
    {
        /// <summary>
        /// Where the menus are found, active or not; its own transform when not set.
        /// </summary>
        public Transform MenuTransform;
        public Menu StartMenu;
        public Menu PauseMenu;

        private readonly List<Menu> stack = new List<Menu>();

        /// <summary>
        /// Raised after every push, pop and reset with the new top menu (null when the stack is empty).
        /// </summary>
        public event Action<Menu> OnMenuChanged;

        public bool UseHardwareButtons { get; set; } = true;

        public Menu ActiveMenu
        {
            get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
        }

        protected override void AwakeManager()
        {
            if (MenuTransform == null)
                MenuTransform = transform;
        }

        private void Start()
        {
            ResetMenus(StartMenu != null);
        }

        /// <summary>
        /// Late, after every Update: the menu a pop reveals must not take the same key press (the main menu quits on it).
        /// </summary>
        private void LateUpdate()
        {
            if (!UseHardwareButtons || !Input.GetKeyDown(KeyCode.Escape) || Manager<GuiManager>.Instance.ModalRoot != null)
                return;

            Menu top = ActiveMenu;
            if (top != null && top != StartMenu)
                DeactivateMenu();
            else if (top == null && Manager<GameModeManager>.Instance.GameMode != null)
                ActivateMenu(PauseMenu);
        }

        public T GetMenu<T>() where T : Menu
        {
            return GetMenu(typeof(T)) as T;
        }

        /// <summary>
        /// The menu of exactly that type under MenuTransform, or null.
        /// </summary>
        public Menu GetMenu(Type type)
        {
            foreach (Menu menu in MenuTransform.GetComponentsInChildren<Menu>(true))
            {
                if (menu.GetType() == type)
                    return menu;
            }
            return null;
        }

        public T ActivateMenu<T>() where T : Menu
        {
            return ActivateMenu<T>(false);
        }

        public T ActivateMenu<T>(bool replace) where T : Menu
        {
            return (T)ActivateMenu(GetMenu<T>(), replace);
        }

        /// <summary>
        /// Pushes the menu and hides the one below; replace pops the top menu first.
        /// </summary>
        public Menu ActivateMenu(Menu menu, bool replace = false)
        {
            if (replace && stack.Count > 0)
                Pop();
            if (stack.Count > 0)
                ActiveMenu.gameObject.SetActive(false);

            stack.Add(menu);
            menu.gameObject.SetActive(true);
            menu.OnStacked();
            RaiseMenuChanged();
            return menu;
        }

        /// <summary>
        /// Pops the top menu and shows the one below again, unless a menu was pushed meanwhile.
        /// </summary>
        public void DeactivateMenu()
        {
            if (Pop() && stack.Count > 0)
                ActiveMenu.gameObject.SetActive(true);
            RaiseMenuChanged();
        }

        /// <summary>
        /// Pops every menu without revealing any, then pushes the start menu if asked.
        /// </summary>
        public void ResetMenus(bool showStartMenu)
        {
            while (stack.Count > 0)
                Pop();

            if (showStartMenu)
                ActivateMenu(StartMenu);
            else
                RaiseMenuChanged();
        }

        /// <summary>
        /// Pops and deactivates the top menu; false when its OnUnstacked changed the stack.
        /// </summary>
        private bool Pop()
        {
            Menu top = ActiveMenu;
            stack.RemoveAt(stack.Count - 1);
            int count = stack.Count;
            top.gameObject.SetActive(false);
            top.OnUnstacked();
            return stack.Count == count;
        }

        private void RaiseMenuChanged()
        {
            if (OnMenuChanged != null)
                OnMenuChanged(ActiveMenu);
        }
    }
}
