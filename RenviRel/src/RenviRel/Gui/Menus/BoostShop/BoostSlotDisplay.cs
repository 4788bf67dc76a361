/*
 * Shows one boost slot and animates its icon. Pulsate restarts a shrink-and-return pulse that
 * UpdateComponent advances on each call, and SetCarBoost stores the boost and shows its icon. The
 * resting scale is read from the icon in Awake, and the pulse returns to it.
 */
using RenviRel.Gameplay.Boosts;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Menus.BoostShop {
    public class BoostSlotDisplay : GuiComponent {
        public CarBoost CarBoost { get; private set; }

        const float pulsateFullWaveTime = 2.0f;
        public float PulsateTime = 1.0f;

        public SpriteRenderer SpriteRendererTitle;
        public SpriteRenderer SpriteRenderereBackground;
        public SpriteRenderer SpriteRendererIcon;
        public Vector3 PulsateMinimumScale = new Vector3(0.8f, 0.8f, 0.8f);

        public Button Button;

        private Vector3 startScale;
        float currentPulsateTime;

        void Awake() {
            startScale = SpriteRendererIcon.transform.localScale;
            // With PulsateTime 1 this starts at t = 4, past the wave, so the icon rests until
            // Pulsate is called.
            currentPulsateTime = pulsateFullWaveTime;
        }

        public void SetCarBoost(CarBoost boost) {
            SpriteRendererIcon.sprite = boost.Icon;
            CarBoost = boost;
        }

        protected override void UpdateComponent() {
            UpdatePulsate();
        }

        void UpdatePulsate() {
            // A full pulse spans t from 0 to 2. speedMultiplier is 2 / PulsateTime, so with
            // PulsateTime 1 the pulse lasts one second.
            float speedMultiplier = pulsateFullWaveTime / PulsateTime;
            currentPulsateTime += Time.deltaTime;
            float t = currentPulsateTime * speedMultiplier;

            if (t <= pulsateFullWaveTime) {
                float v = GetPulsateValue(t);
                SpriteRendererIcon.transform.localScale = Vector3.Lerp(startScale, PulsateMinimumScale, v);
            }
            else {
                SpriteRendererIcon.transform.localScale = startScale;
            }
        }

        /// <summary>
        /// Gives 0 at t = 0, 1 at t = 1 and 0 again at t = 2, so the icon shrinks to
        /// PulsateMinimumScale and grows back.
        /// </summary>
        float GetPulsateValue(float time) {
            return (Mathf.Sin(-Mathf.PI / 2.0f + time * Mathf.PI) + 1.0f) / 2.0f;
        }

        public void Pulsate() {
            currentPulsateTime = 0.0f;
        }
    }
}
