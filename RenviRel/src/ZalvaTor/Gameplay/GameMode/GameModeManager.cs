using ZalvaTor.Core.Managers;

namespace ZalvaTor.Gameplay.GameMode
{
    /// <summary>
    /// Knows the game mode of the loaded level, if any.
    /// </summary>
    public class GameModeManager : Manager<GameModeManager>
    {
        public GameMode GameMode { get; set; }
    }
}
