/*
 * Groups car upgrades by category; GarageManager merges all five arrays into one ID lookup.
 */
using UnityEngine;

namespace RenviRel.Management.CarManagement.Upgrading
{
    public class CarUpgradeDatabase : ScriptableObject
    {
        public CarUpgrade[] Armor;
        public CarUpgrade[] Brakes;
        public CarUpgrade[] Engine;
        public CarUpgrade[] Wheels;
        public CarUpgrade[] Skins;
    }
}
