/*
 * Tests driving a grounded car in fixed 0.02 s frames. It checks the Drive and Reverse states,
 * gear changes, motor and brake torque split over six wheels, RPM limits, steering, slip detection
 * and speed units. The constructor resets the scene, builds the car, marks it grounded and runs
 * one frame. Steps advances whole frames, and SetWheelRpm writes the same rpm to every wheel
 * collider.
 */
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.States;

namespace RenviRel.Tests.Vehicles
{
    public class DrivingTests
    {
        readonly AdvancedCar car;

        public DrivingTests()
        {
            CarBuilder.ResetScene();
            car = CarBuilder.Build();
            CarBuilder.SetGrounded(car, true);
            Host.RunFrame(0.02f);
        }

        static void Steps(int count)
        {
            for (var i = 0; i < count; i++)
                Host.RunFrame(0.02f);
        }

        void SetWheelRpm(float rpm) => car.WheelColliders.ForEach(wheel => wheel.rpm = rpm);

        [Fact]
        public void ThrottleLeavesNeutralAndDrivesTheGroundedWheels()
        {
            // Wheel 5 is ungrounded and should get no motor torque.
            car.WheelColliders[5].isGrounded = false;
            car.MotorInput = 1f;

            Host.RunSeconds(0.5f);

            Assert.IsType<Drive>(car.StateMachine.CurrentState);
            Assert.Equal(1, car.GearIndex);
            // torque curve at 1000 RPM: 300, times the final drive 3, over six wheels
            Assert.Equal(900f, car.MotorTorque, 3);
            // 900 / 6 = 150 per grounded wheel. The divisor stays six even though only five wheels
            // are grounded.
            for (var i = 0; i < 5; i++)
                Assert.Equal(150f, car.WheelColliders[i].motorTorque, 3);
            Assert.Equal(0f, car.WheelColliders[5].motorTorque);
        }

        [Fact]
        public void MotorRpmFollowsTheWheelsWithinMinAndMaxRpm()
        {
            // With gear 1 forced, the RPM is checked after 100 frames (2 s), rounded to a whole
            // RPM.
            car.GearIndex = 1;
            SetWheelRpm(100f);
            Steps(100);
            // MinRPM + wheel rpm * final drive * gear ratio = 1000 + 100 * 3 * 3
            Assert.Equal(1900f, car.MotorRPM, 0);

            // 10000 wheel rpm is far past the range, so the RPM sits at the 6000 maximum. Negative
            // wheel rpm drops it to the 1000 minimum.
            SetWheelRpm(10000f);
            Steps(100);
            Assert.Equal(6000f, car.MotorRPM);

            SetWheelRpm(-10000f);
            Steps(100);
            Assert.Equal(1000f, car.MotorRPM);
        }

        [Fact]
        public void AGearChangeWaitsTheSwitchTimeWithoutTorque()
        {
            // Pressing B shifts from neutral to gear 1. The car is still switching with zero wheel
            // torque after 11 frames (0.22 s), and is done with positive torque by 21 frames (0.42
            // s).
            Host.PressKey(KeyCode.B);
            Steps(1);
            Host.ReleaseKey(KeyCode.B);
            car.MotorInput = 1f;
            Steps(10);

            Assert.Equal(1, car.GearIndex);
            Assert.True(car.SwitchingGears);
            Assert.Equal(0f, car.WheelColliders[0].motorTorque);
            Steps(10);
            Assert.False(car.SwitchingGears);
            Assert.True(car.WheelColliders[0].motorTorque > 0f);

            car.MotorInput = 0f;
            // With the throttle released, V shifts down to gear 0 within one frame.
            Host.PressKey(KeyCode.V);
            Steps(1);
            Assert.Equal(0, car.GearIndex);
        }

        [Fact]
        public void DriveShiftsUpAtTheTopOfTheRpmRange()
        {
            car.MotorInput = 1f;
            Steps(20);
            // At 600 wheel rpm in gear 1 the RPM would be 1000 + 600 * 3 * 3 = 6400, above the
            // 6000 top. Drive moves to gear 2 within 40 frames.
            SetWheelRpm(600f);

            Steps(40);

            Assert.Equal(2, car.GearIndex);
        }

        [Fact]
        public void BrakeTorqueIsSplitOverSixWheels()
        {
            car.BrakeInput = 1f;

            Steps(1);

            // 25000 / 6 ≈ 4166.667 brake torque per wheel.
            Assert.All(car.WheelColliders, wheel => Assert.Equal(25000f / 6, wheel.brakeTorque, 3));
        }

        [Fact]
        public void NegativeThrottleReversesOnlyFromStandstill()
        {
            car.MotorInput = 1f;
            Steps(5);
            // While moving forward at 5 m/s, negative throttle keeps the car in Drive.
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 5f);
            car.MotorInput = -1f;
            Steps(5);
            Assert.IsType<Drive>(car.StateMachine.CurrentState);

            // Once stopped, 30 frames of negative throttle reach Reverse in gear -1, with -900 / 6
            // = -150 torque per wheel.
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Steps(30);

            Assert.IsType<Reverse>(car.StateMachine.CurrentState);
            Assert.Equal(-1, car.GearIndex);
            Assert.Equal(-150f, car.WheelColliders[0].motorTorque, 3);
        }

        [Fact]
        public void ABrokenCarGetsNoTorqueOrSteering()
        {
            // Full right steer puts wheel 1 at 30° and leaves wheel 2 at 0.
            car.SteerInput = 1f;
            Steps(1);
            Assert.Equal(30f, car.WheelColliders[1].steerAngle);
            Assert.Equal(0f, car.WheelColliders[2].steerAngle);

            // After Break, steering input no longer changes the angle: wheel 0 keeps 30° under
            // full left input. Every wheel also gets zero motor torque.
            car.VehicleDamage.Break();
            car.MotorInput = 1f;
            car.SteerInput = -1f;
            Steps(30);

            Assert.Equal(30f, car.WheelColliders[0].steerAngle);
            Assert.All(car.WheelColliders, wheel => Assert.Equal(0f, wheel.motorTorque));
        }

        [Fact]
        public void AGroundedWheelSlipsPastHalfTheFrictionCurvesSlipGap()
        {
            // sideways friction: extremum slip 0.2, asymptote slip 0.5, so the threshold is 0.15
            car.WheelColliders[3].GroundHit = new WheelHit { sidewaysSlip = 0.16f };
            // 0.16 is above the 0.15 threshold, so both the car and wheel 3 report slipping.
            Steps(1);
            Assert.True(car.IsSlipping);
            Assert.True(car.WheelData[3].IsSlipping);

            // Wheel 3 drops below the threshold. Wheel 4 slips far past it but is ungrounded, so
            // the car is no longer slipping.
            car.WheelColliders[3].GroundHit = new WheelHit { sidewaysSlip = 0.14f };
            car.WheelColliders[4].GroundHit = new WheelHit { sidewaysSlip = 1f };
            car.WheelColliders[4].isGrounded = false;
            Steps(1);
            Assert.False(car.IsSlipping);
        }

        [Fact]
        public void SpeedIsSignedAndGivenInMsKmhAndMph()
        {
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
            Steps(1);
            // 10 m/s is 36 km/h (× 3.6) and about 22.37 mph. Reversing the velocity makes the
            // speed negative.
            Assert.Equal(10f, car.SpeedMs, 3);
            Assert.Equal(36f, car.SpeedKmh, 3);
            Assert.Equal(22.37f, car.SpeedMph, 3);

            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, -10f);
            Steps(1);
            Assert.Equal(-10f, car.SpeedMs, 3);
        }
    }
}
