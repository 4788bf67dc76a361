using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    public class CarDatabase : ScriptableObject
    {
        /// <summary>
        /// GarageManager assigns these to car slots by list order; opponents are picked from them too.
        /// </summary>
        public List<AdvancedCar> Cars;
    }
}
