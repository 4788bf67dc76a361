using UnityEngine;
using ZalvaTor.Core.Managers;

namespace ZalvaTor.Gui.Components
{
    /// <summary>
    /// Base of the GUI widgets. GuiManager delivers presses to it; it can place itself at a viewport position
    /// of the GUI camera.
    /// </summary>
    public class GuiComponent : MonoBehaviour
    {
        /// <summary>
        /// Viewport position (0..1) on the GUI camera, applied by Refresh when UseScreenPosition is set.
        /// </summary>
        public Vector2 screenPosition;
        public bool UseScreenPosition;

        /// <summary>
        /// World bounds of the colliders on it and under it.
        /// </summary>
        public Bounds Bounds
        {
            get
            {
                Collider[] colliders = GetComponentsInChildren<Collider>();
                if (colliders.Length == 0)
                    return new Bounds(transform.position, Vector3.zero);

                Bounds bounds = colliders[0].bounds;
                for (int i = 1; i < colliders.Length; i++)
                    bounds.Encapsulate(colliders[i].bounds);
                return bounds;
            }
        }

        private void Start()
        {
            Refresh();
        }

        private void Update()
        {
            UpdateComponent();
        }

        public virtual void Refresh()
        {
            if (!UseScreenPosition)
                return;

            Vector3 position = Manager<GuiManager>.Instance.GuiCamera.ViewportToWorldPoint(screenPosition);
            position.z = transform.position.z;
            transform.position = position;
        }

        protected virtual void UpdateComponent()
        {
        }

        public virtual void OnPressDown(Vector3 worldPoint)
        {
        }

        public virtual void OnDrag(Vector3 worldPoint)
        {
        }

        /// <summary>
        /// The press ends; inside tells whether it ended on this component.
        /// </summary>
        public virtual void OnPressUp(Vector3 worldPoint, bool inside)
        {
        }
    }
}
