using System.Collections.Generic;
using ZalvaTor.Props.Vehicles.BaseVehicle;
using ZalvaTor.Props.Vehicles.Cars.BaseCar.Components;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars.BaseCar
{
    /// <summary>
    /// A vehicle on wheels, driven by motor, brake and steer inputs. Each physics step refreshes
    /// the wheels' ground hits, then steers and moves.
    /// </summary>
    public abstract class Car : Vehicle
    {
        /// <summary>
        /// Where the wheels sit; WheelData gets one entry per anchor.
        /// </summary>
        public List<Transform> WheelAnchors = new List<Transform>();

        public List<WheelData> WheelData = new List<WheelData>();

        public float MaxSteerAngle = 30f;

        public CarAudio VehicleAudio { get; private set; }

        #region Inputs

        /// <summary>
        /// Throttle, -1..1; negative drives in reverse.
        /// </summary>
        public float MotorInput { get; set; }

        /// <summary>
        /// Brake, 0..1.
        /// </summary>
        public float BrakeInput { get; set; }

        /// <summary>
        /// Steering, -1 (left) to 1 (right).
        /// </summary>
        public float SteerInput { get; set; }

        #endregion

        /// <summary>
        /// The wheels are set up first, since the components read them when the vehicle is set.
        /// </summary>
        protected override void AssignVehicleComponents()
        {
            SetupWheels();

            VehicleAudio = GetVehicleComponent<CarAudio>();
        }

        /// <summary>
        /// Gives every wheel anchor a WheelData whose Index is its position; an unset model anchor
        /// becomes the wheel anchor.
        /// </summary>
        protected virtual void SetupWheels()
        {
            for (var i = 0; i < WheelAnchors.Count; i++) {
                if (i == WheelData.Count) {
                    WheelData.Add(new WheelData());
                }

                WheelData[i].Index = i;

                if (WheelData[i].ModelAnchor == null) {
                    WheelData[i].ModelAnchor = WheelAnchors[i];
                }
            }
        }

        protected virtual void FixedUpdate()
        {
            foreach (var wheelData in WheelData) {
                wheelData.IsGrounded = wheelData.Collider.GetGroundHit(out wheelData.GroundHit);
            }

            UpdateSteering();
            UpdateMovement();
        }

        protected abstract void UpdateMovement();

        /// <summary>
        /// Turns the front pair of wheels (indices 0 and 1).
        /// </summary>
        protected virtual void UpdateSteering()
        {
            for (var i = 0; i < Mathf.Min(2, WheelData.Count); i++) {
                WheelData[i].Collider.steerAngle = SteerInput * MaxSteerAngle;
            }
        }
    }
}
