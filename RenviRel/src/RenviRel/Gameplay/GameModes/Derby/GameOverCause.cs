namespace RenviRel.Gameplay.GameModes.Derby
{
    /// <summary>
    /// Why the player's derby ended: None when the player was the last one standing.
    /// </summary>
    public enum GameOverCause
    {
        None,
        PlayerWrecked,
        PlayerRearWheelsGone
    }
}
