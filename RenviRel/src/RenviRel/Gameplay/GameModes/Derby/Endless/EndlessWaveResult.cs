namespace RenviRel.Gameplay.GameModes.Derby.Endless
{
    /// <summary>
    /// The outcome of one endless wave.
    /// </summary>
    public class EndlessWaveResult
    {
        public int Score;
    }
}
