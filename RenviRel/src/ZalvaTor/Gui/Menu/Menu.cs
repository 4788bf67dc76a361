using UnityEngine;

namespace ZalvaTor.Gui.Menu
{
    /// <summary>
    /// A screen that MenuManager stacks. Subclasses use the Unity messages freely, so this base has none.
    /// </summary>
    public class Menu : MonoBehaviour
    {
        /// <summary>
        /// Called when the menu is pushed, after it was activated.
        /// </summary>
        public virtual void OnStacked()
        {
        }

        /// <summary>
        /// Called when the menu is popped, after it was deactivated.
        /// </summary>
        public virtual void OnUnstacked()
        {
        }
    }
}
