using System;
using System.Collections.Generic;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.States;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using ZalvaTor.Tools.StateMachine;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar
{
    /// <summary>
    /// Drives exactly six wheels: movement, braking, acceleration and the average wheel RPM all
    /// loop over indices 0 to 5, so WheelData needs at least six entries once it is non-empty.
    /// </summary>
    public class AdvancedCar : Car
    {
        /// <summary>
        /// Matched to WheelAnchors and WheelData by index, so all three lists must share the same
        /// order and the anchor and data lists must be at least as long as this one.
        /// </summary>
        public List<WheelCollider> WheelColliders;

        /// <summary>
        ///     If true, will be showing debug info about motor RPM and gear index
        /// </summary>
        public bool ShowDebugInfo;

        #region Behaviour Settings

        /// <summary>
        ///     Common settings of the behaviour of the motor and gears of a car
        /// </summary>
        public EngineSettings EngineSettings;

        #endregion

        #region Private fields

        // Index of the current gear
        private int gearIndex;

        // Time of the current gear switch
        // (if less than 'EngineSettings.GearSwitchTime' - then we're switching gears, otherwise - done switching)
        private float currentGearSwitchTime;

        #endregion

        #region Vehicle components

        /// <summary>
        ///     Current vehicle damage component
        /// </summary>
        private AdvancedCarDamage advancedCarDamage;

        /// <summary>
        ///     Current vehicle visuals component
        /// </summary>
        private AdvancedCarVisuals advancedCarVisuals;

        /// <summary>
        ///     Current vehicle audio component
        /// </summary>
        private AdvancedCarAudio advancedCarAudio;

        #endregion

        #region State machine properties

        public StateMachine<AdvancedCar> StateMachine;

        #endregion

        #region Getters and setters

        /// <summary>
        ///     If true, at least one grounded wheel is slipping
        /// </summary>
        public bool IsSlipping { get; private set; }

        /// <summary>
        ///     Current motor RPM
        /// </summary>
        public float MotorRPM { get; private set; }

        /// <summary>
        ///     Current motor torque
        /// </summary>
        public float MotorTorque { get; private set; }

        /// <summary>
        ///     The max torque that can be applied to the wheels
        /// </summary>
        public float MaxMotorTorque
        {
            // Evaluates the torque curve at MaxRPM, which is not necessarily the curve's peak
            // torque.
            get { return GetMotorTorque(EngineSettings.MaxRPM); }
        }

        /// <summary>
        ///     Index of the current gear
        /// </summary>
        public int GearIndex
        {
            get { return gearIndex; }
            // Any assignment starts a shift delay, even setting the same index again, and no range
            // check is made on the value.
            set { SwitchGears(value); }
        }

        /// <summary>
        ///     If true, switching gears at the moment
        /// </summary>
        public bool SwitchingGears { get; private set; }

        /// <summary>
        ///     Advanced car damage component
        /// </summary>
        public AdvancedCarDamage VehicleDamage
        {
            get { return advancedCarDamage; }
        }

        /// <summary>
        ///     Advanced car visuals component
        /// </summary>
        public AdvancedCarVisuals VehicleVisuals
        {
            get { return advancedCarVisuals; }
        }

        /// <summary>
        ///     Advanced car audio component
        /// </summary>
        public AdvancedCarAudio VehicleAudio
        {
            get { return advancedCarAudio; }
        }

        public float BrakeTorque = 25000;

        public CarConfigurator Configurator { get; private set; }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            /* State machine */
            StateMachine = new StateMachine<AdvancedCar>(this, new Neutral());
        }

        #region Setup and initialization

        protected override void SetupWheels()
        {
            base.SetupWheels();

            // Integrate main wheel colliders to the wheel data structs
            for (int i = 0; i < WheelColliders.Count; i++)
            {
                // Moves each collider onto its anchor before the starting scale is recorded, so a
                // repaired wheel returns to this placement and scale.
                WheelColliders[i].transform.position = WheelAnchors[i].position;
                WheelData currentWd = WheelData[i];

                currentWd.Collider = WheelColliders[i];
                // Recorded once here; RepairWheel restores this scale after a break shrinks the
                // collider.
                currentWd.ColliderStartingScale = currentWd.Collider.transform.localScale;
            }
        }

        protected override void AssignVehicleComponents()
        {
            base.AssignVehicleComponents();

            advancedCarDamage = base.VehicleDamage as AdvancedCarDamage;
            advancedCarVisuals = base.VehicleVisuals as AdvancedCarVisuals;
            advancedCarAudio = base.VehicleAudio as AdvancedCarAudio;
            Configurator = GetVehicleComponent<CarConfigurator>();
        }

        #endregion

        #region Updating

        protected override void FixedUpdate()
        {
            // Speed and the gear switch timer update before the base step, so movement this tick
            // sees the current shift state; slip is read after the base step so it reflects this
            // tick's wheel hits.
            UpdateSpeedCalculations();
            UpdateGearSwitch();

            base.FixedUpdate();

            UpdateIsSlipping();
        }

        private void UpdateIsSlipping()
        {
            IsSlipping = false;

            for (int i = 0; i < WheelData.Count; i++)
            {
                WheelData wheelData = WheelData[i];

                if (!wheelData.IsGrounded)
                {
                    wheelData.IsSlipping = false;
                }
                else
                {
                    WheelHit groundHit = wheelData.GroundHit;
                    WheelFrictionCurve sidewaysFriction = wheelData.Collider.sidewaysFriction;

                    // A grounded wheel counts as slipping once its sideways slip exceeds half the
                    // gap between asymptote and extremum slip; for example, extremum 0.2 and
                    // asymptote 0.5 give a threshold of 0.15.
                    bool isCurrentWheelSlipping = Mathf.Abs(groundHit.sidewaysSlip) >
                                                  (sidewaysFriction.asymptoteSlip -
                                                   sidewaysFriction.extremumSlip) / 2;


                    wheelData.IsSlipping = isCurrentWheelSlipping;

                    if (isCurrentWheelSlipping)
                        IsSlipping = true;
                }
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.V))
            {
                GearIndex--;
            }
            else if (Input.GetKeyDown(KeyCode.B))
            {
                GearIndex++;
            }
        }

        protected override void UpdateMovement()
        {
            if (WheelData.Count == 0)
                return;

            // Torques are cleared every step before any early return, so a broken car coasts with
            // no motor or brake torque.
            for (int i = 0; i < 6; i++)
            {
                WheelData wheelData = WheelData[i];

                wheelData.Collider.brakeTorque = 0;
                wheelData.Collider.motorTorque = 0;
            }

            MotorTorque = 0;

            if (VehicleDamage && VehicleDamage.IsBroken)
                return;

            float averageWheelRpm = GetAverageWheelRPM();

            // Engine RPM is rebuilt from wheel speed; for example, MinRPM 1000, average wheel RPM
            // 100, final drive 3 and gear ratio 2 give a target of 1600.
            float rawWheelRpmToGearRpm = EngineSettings.MinRPM + averageWheelRpm * EngineSettings.FinalDriveRatio *
                                         GetGearRatio(GearIndex);

            // Eases toward the target at a rate set by RpmChangeSpeed instead of jumping, and the
            // clamp keeps the value between MinRPM and MaxRPM.
            float rpm = Mathf.Lerp(MotorRPM, rawWheelRpmToGearRpm, Time.deltaTime * EngineSettings.RpmChangeSpeed);
            MotorRPM = Mathf.Clamp(rpm, EngineSettings.MinRPM, EngineSettings.MaxRPM);

            // The state machine runs after RPM is updated, so states read this tick's RPM; braking
            // is applied after them and overwrites any brake torque they set.
            StateMachine.Update();

            UpdateBrake(BrakeInput);
        }

        public void UpdateBrake(float brakeInput)
        {
            for (int i = 0; i < 6; i++)
            {
                WheelData wheelData = WheelData[i];

                // Brake torque is split evenly over six wheels; for example, the default 25000 at
                // full input gives about 4167 per wheel.
                wheelData.Collider.brakeTorque = brakeInput * (BrakeTorque / 6);
            }
        }

        public void UpdateAcceleration(float accelInput)
        {
            // No drive torque during a shift delay or at the RPM limit, so MotorTorque stays at
            // the zero set earlier in UpdateMovement.
            if (SwitchingGears)
                return;

            if (MotorRPM >= EngineSettings.MaxRPM)
                return;

            // Scales by the MotorInput property, not the accelInput argument.
            MotorTorque = GetMotorTorque(MotorRPM) * MotorInput;

            for (int i = 0; i < 6; i++)
            {
                WheelData wheelData = WheelData[i];

                if (wheelData.IsGrounded)
                    wheelData.Collider.motorTorque = MotorTorque / 6;
            }
        }

        protected override void UpdateSteering()
        {
            if (VehicleDamage && VehicleDamage.IsBroken)
                return;

            base.UpdateSteering();
        }

        #endregion

        #region Getting RPM

        /// <summary>
        ///     Gets the raw max RPM of the torque curve
        /// </summary>
        /// <returns></returns>
        public float GetRawMaxRPM()
        {
            // Assumes the curve has at least one key; the last key's time is taken as the top RPM.
            int lastKeyIndex = EngineSettings.TorqueCurve.keys.Length - 1;
            Keyframe lastKeyframe = EngineSettings.TorqueCurve.keys[lastKeyIndex];

            return lastKeyframe.time;
        }

        /// <summary>
        ///     Gets the RPM of the wheel at index wheelIndex
        /// </summary>
        /// <param name="wheelIndex">Index of the wheel</param>
        /// <returns>RPM of the wheel</returns>
        public float GetWheelRPM(int wheelIndex)
        {
            if (wheelIndex < 0 || wheelIndex > WheelData.Count - 1)
                return -1;

            return WheelData[wheelIndex].Collider.rpm;
        }

        /// <summary>
        ///     Gets the average RPM of the wheels
        /// </summary>
        /// <returns>Average RPM of the wheels</returns>
        public float GetAverageWheelRPM()
        {
            float wheelRPMSum = 0.0f;
            const int count = 6;

            for (int i = 0; i < count; i++)
                wheelRPMSum += GetWheelRPM(i);

            // Always divides by six, whatever the actual wheel count.
            return wheelRPMSum / count;
        }

        #endregion

        #region Gears

        private void UpdateGearSwitch()
        {
            if (SwitchingGears)
            {
                currentGearSwitchTime += Time.deltaTime;

                // The flag clears once the accumulated fixed-step time reaches GearSwitchTime.
                if (currentGearSwitchTime >= EngineSettings.GearSwitchTime)
                {
                    SwitchingGears = false;
                    currentGearSwitchTime = 0.0f;
                }
            }
        }


        /// <summary>
        ///     Switches gears to the target gear index
        /// </summary>
        /// <param name="gearIndex">Index of the gear to switch to</param>
        private void SwitchGears(int gearIndex)
        {
            this.gearIndex = gearIndex;
            currentGearSwitchTime = 0.0f;
            SwitchingGears = true;
        }

        /// <summary>
        ///     Gets the motor torque according to the form of current rpm
        /// </summary>
        /// <param name="motorRpm">Current motor rpm</param>
        /// <returns></returns>
        public float GetMotorTorque(float motorRpm)
        {
            return EngineSettings.TorqueCurve.Evaluate(motorRpm) * EngineSettings.TorqueScale *
                   EngineSettings.FinalDriveRatio;
        }

        /// <summary>
        ///     Gets the gear ratio of the given gear index
        /// </summary>
        /// <param name="gearIndex">Index of the gear to get the ratio of</param>
        /// <returns></returns>
        public float GetGearRatio(int gearIndex)
        {
            // Gear ratios are sampled from a curve at the gear index, so indices between keys give
            // interpolated ratios and negative indices are allowed.
            return EngineSettings.GearRatios.Evaluate(gearIndex) * EngineSettings.GearRatioScale;
        }

        #endregion

        public bool IsStandingStill(short directionSign)
        {
            // Direction-aware: multiplying by the sign means motion opposite that direction also
            // counts as standing still.
            return directionSign * SpeedKmh < 1f;
        }

        #region Trailing

        public GameObject TrailerPrefab;

        #endregion
    }
}
