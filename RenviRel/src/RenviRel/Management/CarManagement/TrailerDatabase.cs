/*
 * Holds the trailer prefabs that GarageManager indexes by ID and hands out to trailer slots in
 * list order.
 */
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    public class TrailerDatabase : ScriptableObject
    {
        public List<AdvancedCar> Trailers;
    }
}
