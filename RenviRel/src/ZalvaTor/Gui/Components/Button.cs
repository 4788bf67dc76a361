using System;
using UnityEngine;

namespace ZalvaTor.Gui.Components
{
    /// <summary>
    /// A pressable widget: a press that ends on it raises OnClicked. It takes no press while its collider is
    /// disabled.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class Button : GuiComponent
    {
        public event Action<GuiComponent> OnClicked;

        public override void OnPressUp(Vector3 worldPoint, bool inside)
        {
            if (inside && OnClicked != null)
                OnClicked(this);
        }
    }
}
