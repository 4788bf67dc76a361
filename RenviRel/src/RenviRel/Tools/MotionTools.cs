using System;
using System.Collections;
using UnityEngine;

namespace RenviRel.Tools
{
    /// <summary>
    /// Coroutines that feed a callback an animation factor in 0..1 (for Lerp).
    /// </summary>
    public static class MotionTools
    {
        /// <summary>
        /// Swings the factor 0 → 1 → 0 once per period until duration has passed (infinity: until the
        /// coroutine is stopped), then leaves it at 0.
        /// </summary>
        public static IEnumerator Pulsate(float period, float duration, Action<float> onUpdate)
        {
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                float wave = Mathf.Sin(time / period * Mathf.PI);
                onUpdate(wave * wave);
                yield return null;
            }
            onUpdate(0f);
        }

        /// <summary>
        /// One swing 0 → 1 → 0 over duration.
        /// </summary>
        public static IEnumerator PulsateOnce(float duration, Action<float> onUpdate)
        {
            return Pulsate(duration, duration, onUpdate);
        }
    }
}
