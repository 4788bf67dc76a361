using ZalvaTor.Tools.StateMachine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.States
{
    /// <summary>
    /// No gear and no torque. Throttle picks the direction once the car stops moving the other way.
    /// </summary>
    public class Neutral : State<AdvancedCar>
    {
        public override void Enter(AdvancedCar owner)
        {
            // Every gear assignment starts a shift delay, so the gear is set only on a change.
            if (owner.GearIndex != 0)
                owner.GearIndex = 0;
        }

        public override void Update(AdvancedCar owner)
        {
            if (owner.MotorInput > 0 && owner.IsStandingStill(-1))
                owner.StateMachine.ChangeState(new Drive());
            else if (owner.MotorInput < 0 && owner.IsStandingStill(1))
                owner.StateMachine.ChangeState(new Reverse());
        }
    }
}
