/*
 * Reverse gear state: it sets GearIndex to -1 on entry and passes MotorInput to UpdateAcceleration
 * each update, handing over to Drive once forward throttle meets IsStandingStill(-1).
 */
using ZalvaTor.Tools.StateMachine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.States
{
    /// <summary>
    /// The reverse gear; a negative MotorInput gives negative torque.
    /// </summary>
    public class Reverse : State<AdvancedCar>
    {
        public override void Enter(AdvancedCar owner)
        {
            if (owner.GearIndex != -1)
                owner.GearIndex = -1;
        }

        public override void Update(AdvancedCar owner)
        {
            // Positive input that fails this test stays in reverse and is passed to
            // UpdateAcceleration.
            if (owner.MotorInput > 0 && owner.IsStandingStill(-1))
            {
                owner.StateMachine.ChangeState(new Drive());
                return;
            }

            owner.UpdateAcceleration(owner.MotorInput);
        }
    }
}
