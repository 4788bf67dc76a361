using System;
using UnityEngine;

namespace ZalvaTor.Gui.Components
{
    /// <summary>
    /// Horizontal slider: a press or drag across its collider maps onto MinValue..MaxValue and moves the knob.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class Slider : GuiComponent
    {
        public Transform Knob;

        private float value;

        /// <summary>
        /// Raised with the new value while dragging.
        /// </summary>
        public event Action<float> OnValueChanged;
        public event Action<GuiComponent> OnPressedUp;

        public float MinValue { get; set; }
        public float MaxValue { get; set; } = 1f;

        /// <summary>
        /// Clamped within the limits, so set the limits first.
        /// </summary>
        public float Value
        {
            get { return value; }
            set
            {
                this.value = Mathf.Clamp(value, MinValue, MaxValue);
                if (Knob != null)
                {
                    Bounds track = GetComponent<Collider>().bounds;
                    Vector3 position = Knob.position;
                    position.x = Mathf.Lerp(track.min.x, track.max.x, Mathf.InverseLerp(MinValue, MaxValue, this.value));
                    Knob.position = position;
                }
            }
        }

        public override void OnPressDown(Vector3 worldPoint)
        {
            OnDrag(worldPoint);
        }

        public override void OnDrag(Vector3 worldPoint)
        {
            Bounds track = GetComponent<Collider>().bounds;
            Value = Mathf.Lerp(MinValue, MaxValue, Mathf.InverseLerp(track.min.x, track.max.x, worldPoint.x));
            if (OnValueChanged != null)
                OnValueChanged(Value);
        }

        public override void OnPressUp(Vector3 worldPoint, bool inside)
        {
            if (OnPressedUp != null)
                OnPressedUp(this);
        }
    }
}
