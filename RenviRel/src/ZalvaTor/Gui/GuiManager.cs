using System;
using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;

namespace ZalvaTor.Gui
{
    /// <summary>
    /// Owns the GUI camera and layer and delivers presses (the mouse through the GUI camera, or Press) to
    /// GuiComponents: only to interactable ones, which a modal root or a blockade can restrict.
    /// </summary>
    public class GuiManager : Manager<GuiManager>
    {
        public Camera GuiCamera;

        private bool isGuiEnabled = true;
        private GuiComponent[] blockade;
        private GuiComponent pressed;

        /// <summary>
        /// The layer named "GUI", which the GUI camera shows and the mouse hits.
        /// </summary>
        public int GuiLayer
        {
            get { return LayerMask.NameToLayer("GUI"); }
        }

        /// <summary>
        /// False turns the GUI camera off and takes no presses.
        /// </summary>
        public bool IsGuiEnabled
        {
            get { return isGuiEnabled; }
            set
            {
                isGuiEnabled = value;
                GuiCamera.enabled = value;
            }
        }

        /// <summary>
        /// While set (an open message box), only components under it take presses.
        /// </summary>
        public Transform ModalRoot { get; set; }

        public bool IsBlockadeEnabled
        {
            get { return blockade != null; }
        }

        /// <summary>
        /// Only these components (and those under them) take presses; null lifts the blockade.
        /// </summary>
        public void SetBlockade(GuiComponent[] allowed)
        {
            blockade = allowed;
        }

        public bool IsInteractable(GuiComponent component)
        {
            Collider collider = component.GetComponent<Collider>();
            if (!component.isActiveAndEnabled || (collider != null && !collider.enabled) || !enabled || !isGuiEnabled)
                return false;
            if (ModalRoot != null)
                return component.transform.IsChildOf(ModalRoot);
            if (blockade != null)
                return Array.Exists(blockade, allowed => allowed != null && component.transform.IsChildOf(allowed.transform));
            return true;
        }

        /// <summary>
        /// Presses and releases the component if it is interactable; returns whether it was.
        /// </summary>
        public bool Press(GuiComponent component)
        {
            if (!IsInteractable(component))
                return false;

            component.OnPressDown(component.transform.position);
            component.OnPressUp(component.transform.position, true);
            return true;
        }

        protected override void UpdateManager()
        {
            bool down = Input.GetMouseButtonDown(0);
            if (!down && pressed == null)
                return;

            Vector3 mousePosition = Input.mousePosition;
            Vector3 worldPoint = GuiCamera.ScreenToWorldPoint(mousePosition);
            GuiComponent hit = null;
            RaycastHit hitInfo;
            if (Physics.Raycast(GuiCamera.ScreenPointToRay(mousePosition), out hitInfo, Mathf.Infinity, 1 << GuiLayer))
                hit = hitInfo.transform.GetComponentInParent<GuiComponent>();

            if (down)
            {
                pressed = hit != null && IsInteractable(hit) ? hit : null;
                if (pressed != null)
                    pressed.OnPressDown(worldPoint);
            }
            else if (IsInteractable(pressed))
            {
                pressed.OnDrag(worldPoint);
            }

            if (pressed != null && Input.GetMouseButtonUp(0))
            {
                GuiComponent released = pressed;
                pressed = null;
                if (IsInteractable(released))
                    released.OnPressUp(worldPoint, hit == released);
            }
        }
    }
}
