using RenviRel.Cars.DerbyCar;

namespace RenviRel.Gameplay.Boosts
{
    /// <summary>
    /// "NITRO_001": more engine torque for the race, with the nitro flames at the exhausts.
    /// </summary>
    public class NitroBoost : CarBoost
    {
        public float TorqueMultiplier = 1.5f;

        public override void ApplyToCar(DerbyCar car)
        {
            if (car == null)
            {
                return;
            }

            car.EngineSettings.TorqueScale *= TorqueMultiplier;
            car.VehicleVisuals.SetNitroEffectsEnabled(true);
        }
    }
}
