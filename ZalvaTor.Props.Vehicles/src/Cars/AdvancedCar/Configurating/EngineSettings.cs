using System;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating
{
    /// <summary>
    /// Motor and gearbox of a car.
    /// </summary>
    [Serializable]
    public class EngineSettings
    {
        public float MinRPM = 1000;
        public float MaxRPM = 6000;

        /// <summary>
        /// How fast the motor RPM follows the wheels.
        /// </summary>
        public float RpmChangeSpeed = 5;

        /// <summary>
        /// Torque by motor RPM.
        /// </summary>
        public AnimationCurve TorqueCurve = new AnimationCurve(new Keyframe(1000, 300), new Keyframe(4000, 400), new Keyframe(6000, 300));
        public float TorqueScale = 1;

        public float FinalDriveRatio = 3;

        /// <summary>
        /// Ratio by gear index: negative for reverse, 0 for neutral, then the forward gears.
        /// </summary>
        public AnimationCurve GearRatios = new AnimationCurve(new Keyframe(-1, -3), new Keyframe(0, 0), new Keyframe(1, 3), new Keyframe(2, 2), new Keyframe(3, 1.5f), new Keyframe(4, 1.1f));
        public float GearRatioScale = 1;

        /// <summary>
        /// Seconds without torque while the gear changes.
        /// </summary>
        public float GearSwitchTime = 0.3f;
    }
}
