using ZalvaTor.Tools.StateMachine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.States
{
    /// <summary>
    /// Forward gears, shifted automatically by motor RPM.
    /// </summary>
    public class Drive : State<AdvancedCar>
    {
        /// <summary>
        /// Fractions of the RPM range at which the gearbox shifts up and down.
        /// </summary>
        const float shiftUpAt = 0.95f;
        const float shiftDownAt = 0.3f;

        public override void Enter(AdvancedCar owner)
        {
            if (owner.GearIndex != 1)
                owner.GearIndex = 1;
        }

        public override void Update(AdvancedCar owner)
        {
            if (owner.MotorInput < 0 && owner.IsStandingStill(1))
            {
                owner.StateMachine.ChangeState(new Reverse());
                return;
            }

            if (!owner.SwitchingGears)
            {
                var settings = owner.EngineSettings;
                var range = (owner.MotorRPM - settings.MinRPM) / (settings.MaxRPM - settings.MinRPM);
                var keys = settings.GearRatios.keys;

                // The highest gear is the last key of the gear ratio curve.
                if (range >= shiftUpAt && owner.GearIndex < keys[keys.Length - 1].time)
                    owner.GearIndex++;
                else if (range <= shiftDownAt && owner.GearIndex > 1)
                    owner.GearIndex--;
            }

            owner.UpdateAcceleration(owner.MotorInput);
        }
    }
}
