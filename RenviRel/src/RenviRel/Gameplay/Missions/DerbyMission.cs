using RenviRel.Social;
using ZalvaTor.Gameplay.Mission;

namespace RenviRel.Gameplay.Missions
{
    /// <summary>
    /// A derby: the arena level to load, how many opponents join the player, and the leaderboard
    /// its scores go to.
    /// </summary>
    public class DerbyMission : Mission
    {
        public string LevelName;
        public Leaderboard Leaderboard;
        public string Title;
        public int Opponents = 3;
    }
}
