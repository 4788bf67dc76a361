namespace ZalvaTor.Gameplay.Mission
{
    /// <summary>
    /// The mission chosen for the next race and the one last completed; they outlive level loads.
    /// </summary>
    public static class MissionManager
    {
        public static Mission Mission { get; set; }
        public static Mission CompletedMission { get; set; }
    }
}
