using System.Collections.Generic;

namespace RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers
{
    /// <summary>
    /// A named bonus on a wave's score, e.g. 0.1 for x1.10, granted only when its goal was passed.
    /// </summary>
    public class ScoreMultiplier
    {
        private readonly string name;
        private readonly float multiplier;

        public bool Passed { get; private set; }

        public ScoreMultiplier(string name, float multiplier, bool passed)
        {
            this.name = name;
            this.multiplier = multiplier;
            Passed = passed;
        }

        /// <summary>
        /// The bonus fraction, 0 when the goal was not passed.
        /// </summary>
        public float GetMultiplier()
        {
            return Passed ? multiplier : 0f;
        }

        /// <summary>
        /// The factor for the wave score: the product of (1 + each bonus).
        /// </summary>
        public static float GetCombinedMultiplier(List<ScoreMultiplier> scoreMultipliers)
        {
            float combined = 1f;
            foreach (ScoreMultiplier scoreMultiplier in scoreMultipliers)
            {
                combined *= 1f + scoreMultiplier.GetMultiplier();
            }
            return combined;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
