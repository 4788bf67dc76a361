using RenviRel.Gameplay.Boosts;
using System;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    /// <summary>
    /// The boosts bought for the player's car: GarageManager.MaxBoostSlots positional slots of one
    /// boost each, saved as comma-separated boost IDs (empty for an empty slot).
    /// </summary>
    public class CarBoostStorage
    {
        private readonly string playerPrefsKey;

        public CarBoost[] Boosts { get; private set; }

        public int MaxSlots
        {
            get { return GarageManager.Instance.MaxBoostSlots; }
        }

        public int BoostCount
        {
            get { return Array.FindAll(Boosts, boost => boost != null).Length; }
        }

        public bool IsFull
        {
            get { return BoostCount >= MaxSlots; }
        }

        public CarBoostStorage(string playerPrefsKey)
        {
            this.playerPrefsKey = playerPrefsKey;
            Boosts = new CarBoost[MaxSlots];
        }

        /// <summary>
        /// Null for an empty slot.
        /// </summary>
        public CarBoost GetBoost(int slot)
        {
            return Boosts[slot];
        }

        public bool ContainsBoost(CarBoost boost)
        {
            return Array.IndexOf(Boosts, boost) >= 0;
        }

        /// <summary>
        /// Puts the boost into the first empty slot; callers check IsFull first.
        /// </summary>
        public void AddBoost(CarBoost boost)
        {
            Boosts[Array.IndexOf(Boosts, null)] = boost;
        }

        public void DeleteBoost(CarBoost boost)
        {
            Boosts[Array.IndexOf(Boosts, boost)] = null;
        }

        public void Clear()
        {
            Array.Clear(Boosts, 0, Boosts.Length);
        }

        public void SaveToPlayerPrefs()
        {
            PlayerPrefs.SetString(playerPrefsKey, string.Join(",", Array.ConvertAll(Boosts, boost => boost != null ? boost.ID : "")));
        }

        public void LoadFromPlayerPrefs()
        {
            string[] boostIDs = PlayerPrefs.GetString(playerPrefsKey).Split(',');
            for (int i = 0; i < Boosts.Length && i < boostIDs.Length; i++)
            {
                Boosts[i] = GarageManager.Instance.GetCarBoostByID(boostIDs[i]);
            }
        }
    }
}
