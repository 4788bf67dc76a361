/*
 * Value struct of per-category upgrade levels, all zero by default, which also makes it the
 * starting point for a sum.
 */
using System;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating
{
    /// <summary>
    /// Upgrade level per category; levels add up field by field.
    /// </summary>
    [Serializable]
    public struct UpgradeLevels
    {
        public int Armor;
        public int Brakes;
        public int Engine;
        public int Wheels;

        /// <summary>
        /// {Armor 1, Engine 2} + {Armor 1, Brakes 3} gives Armor 2, Brakes 3, Engine 2, Wheels 0.
        /// </summary>
        public static UpgradeLevels operator +(UpgradeLevels a, UpgradeLevels b)
        {
            return new UpgradeLevels {
                Armor = a.Armor + b.Armor,
                Brakes = a.Brakes + b.Brakes,
                Engine = a.Engine + b.Engine,
                Wheels = a.Wheels + b.Wheels
            };
        }
    }
}
