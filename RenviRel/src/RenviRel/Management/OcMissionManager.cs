using RenviRel.Gameplay.Missions;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;

namespace RenviRel.Management
{
    /// <summary>
    /// Starts MissionManager.Mission (a DerbyMission) by loading its level, whose DerbyGameMode
    /// runs the race.
    /// </summary>
    public static class OcMissionManager
    {
        /// <summary>
        /// The pause menu passes true; loading a level unpauses and resets the menus either way.
        /// </summary>
        public static void StartMission(bool fromPauseMenu)
        {
            DerbyMission mission = (DerbyMission)MissionManager.Mission;
            AwesomeCore.Instance.LoadLevel(mission.LevelName);
        }

        /// <summary>
        /// Replays the current mission from its start.
        /// </summary>
        public static void RestartMission(bool fromPauseMenu)
        {
            StartMission(fromPauseMenu);
        }
    }
}
