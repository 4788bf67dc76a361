using System;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core.Managers;

namespace RenviRel.Management.Statistics
{
    /// <summary>
    /// Owns the PlayerProfile and the level tables: the XP each level takes and the levels that
    /// reward VC.
    /// </summary>
    public class PlayerProfileManager : Manager<PlayerProfileManager>
    {
        /// <summary>
        /// XP each level-up takes: entry 0 takes level 1 to 2; levels beyond the table take the last entry.
        /// </summary>
        public int[] XPPerLevel = { 100 };

        /// <summary>
        /// In ascending level order.
        /// </summary>
        public List<LevelReward> LevelRewards = new List<LevelReward>();

        private PlayerProfile profile;

        /// <summary>
        /// Created and loaded on first use, so it is ready before this manager's Awake.
        /// </summary>
        public PlayerProfile Profile
        {
            get
            {
                if (profile == null)
                {
                    profile = new PlayerProfile();
                    profile.Load();
                }
                return profile;
            }
        }

        public int GetLevelForXP(int xp)
        {
            int level = 1;
            int needed;
            while (xp >= (needed = XPPerLevel[Mathf.Min(level - 1, XPPerLevel.Length - 1)]))
            {
                xp -= needed;
                level++;
            }
            return level;
        }

        /// <summary>
        /// The first reward level above the player's level, or 0 when none is left.
        /// </summary>
        public int GetNextLevelForReward()
        {
            int level = Profile.Level;
            foreach (LevelReward reward in LevelRewards)
            {
                if (reward.Level > level)
                {
                    return reward.Level;
                }
            }
            return 0;
        }

        [Serializable]
        public class LevelReward
        {
            public int Level;
            public int VC;
        }
    }
}
