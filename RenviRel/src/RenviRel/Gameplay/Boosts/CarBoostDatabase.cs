using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Gameplay.Boosts
{
    public class CarBoostDatabase : ScriptableObject
    {
        /// <summary>
        /// The boost shop shows these in list order.
        /// </summary>
        public List<CarBoost> Boosts;
    }
}
