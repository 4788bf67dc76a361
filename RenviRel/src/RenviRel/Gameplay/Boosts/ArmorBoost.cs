using RenviRel.Cars.DerbyCar;

namespace RenviRel.Gameplay.Boosts
{
    /// <summary>
    /// Armor for the race, which DerbyCarDamage uses up before the car's health.
    /// </summary>
    public class ArmorBoost : CarBoost
    {
        public float Armor = 50f;

        public override void ApplyToCar(DerbyCar car)
        {
            if (car == null)
            {
                return;
            }

            car.VehicleDamage.MaxArmor = Armor;
            car.VehicleDamage.Armor = Armor;
        }
    }
}
