/*
 * Turns the car's simulation state into sound. When the vehicle is set, it builds an "Audio" child
 * holding one looping AudioSource per enabled sound kind and subscribes to the car's damage
 * events. Each physics step, engine pitch and volume follow motor RPM as a fraction of max RPM,
 * slip sound fades with the car's slipping flag, and tire volume scales with speed while any wheel
 * is grounded. Damage hits above 1 play a random crash clip, and breaking the car silences the
 * engine from then on.
 */
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.BaseCar.Components;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
    public class AdvancedCarAudio : CarAudio
    {
        #region Private fields

        /// <summary>
        /// Found with GetComponent, so the AdvancedCar must sit on the same GameObject as this
        /// component.
        /// </summary>
        private AdvancedCar car;
        private Transform audioRoot;

        /// <summary>
        /// Gates every per-step update; change it through IsAudioEnabled or SetAudioEnabled so the
        /// audio root's active state stays in step with it.
        /// </summary>
        private bool isAudioEnabled = true;

        public AudioClip ClipEngine;
        public AudioClip ClipSlip;
        public AudioClip ClipTireContact;
        /// <summary>
        /// Pool from which PlayCrashAudio picks one clip at random per hit.
        /// </summary>
        public AudioClip[] CrashSounds;
        public AudioClip ClipCrashLow;
        public AudioClip ClipCrashMid;
        public AudioClip ClipCrashMax;

        public bool PlayCrashSounds = true;

        public bool PlayEngineSounds = true;
        /// <summary>
        /// Pitch and volume ranges span zero to max RPM; at 3000 of 6000 RPM the fraction is 0.5,
        /// giving pitch 1.0 and volume 0.8 with these defaults.
        /// </summary>
        public float EnginePitchMin = 0.6f;
        public float EnginePitchMax = 1.4f;
        public float EngineVolumeMin = 0.6f;
        public float EngineVolumeMax = 1.0f;

        public bool PlaySlipSounds = true;

        /// <summary>
        /// Multiplied by the step time to form the Lerp factor; with a 0.02 s step that is 0.44 of
        /// the remaining gap closed per step.
        /// </summary>
        public float SlipVolumeFadeSpeed = 22;
        public float SlipVolumeMax = 1.0f;

        public bool PlayTireSounds = true;

        #endregion

        #region Getters and setters

        public bool IsAudioEnabled
        {
            get { return isAudioEnabled; }
            // Relies on audioRoot, so it must only be set after OnVehicleSet has built the audio
            // hierarchy.
            set { SetAudioEnabled(value); }
        }

        #endregion

        /* All 'AudioSource' objects (private encapsulation) */
        public AudioSource AudioSourceEngine { get; private set; }
        /// <summary>
        /// Each source stays null when its Play flag was false during OnVehicleSet.
        /// </summary>
        public AudioSource AudioSourceTires { get; private set; }
        public AudioSource AudioSourceSlip { get; private set; }
        public AudioSource AudioSourceWind { get; private set; }
        public AudioSource AudioSourceCrash { get; private set; }

        #region Setup

        protected override void OnVehicleSet()
        {
            base.OnVehicleSet();

            car = GetComponent<AdvancedCar>();

            // Subscribe to 'VehicleDamage' event(s)
            if (car.VehicleDamage)
            {
                // Skipped when the car has no damage component, so crash audio and engine shutdown
                // then never trigger.
                car.VehicleDamage.OnDamaged += OnCarDamaged;
                car.VehicleDamage.OnBroken += OnCarBroke;
            }

            // Setup and add audio sources
            var audioGo = new GameObject("Audio");
            // One parent for all sources lets SetAudioEnabled switch them on and off together.
            audioRoot = audioGo.transform;

            audioRoot.parent = transform;
            audioRoot.localPosition = Vector3.zero;
            audioRoot.localRotation = Quaternion.identity;

            // Engine
            if (PlayEngineSounds)
            {
                // Starts playing at volume 0; UpdateEngineAudio sets the real pitch and volume on
                // the first step.
                AudioSourceEngine = AddAudioSource("Engine", ClipEngine, true);
                AudioSourceEngine.spatialBlend = 1;
                AudioSourceEngine.minDistance = 4;
            }

            // Tire contact
            if (PlayTireSounds)
            {
                AudioSourceTires = AddAudioSource("TireContact", ClipTireContact, false);
                AudioSourceTires.spatialBlend = 1;
            }

            // Slip audio
            if (PlaySlipSounds)
            {
                AudioSourceSlip = AddAudioSource("Slip", ClipSlip, true);
                AudioSourceSlip.maxDistance = 5;
                AudioSourceSlip.spatialBlend = 1;
            }

            if (PlayCrashSounds)
            {
                // No clip is assigned because crashes use PlayOneShot, which takes the clip per
                // call.
                AudioSourceCrash = AddAudioSource("Crash", null, false);
                AudioSourceCrash.volume = 1f;
                AudioSourceCrash.maxDistance = 4;
                AudioSourceCrash.spatialBlend = 1f;
            }
        }

        /// <summary>
        /// Runs at physics rate, so Time.deltaTime inside the update methods is the fixed step.
        /// </summary>
        private void FixedUpdate()
        {
            if (PlayEngineSounds)
                UpdateEngineAudio();
            if (PlaySlipSounds)
                UpdateSlipAudio();
            if (PlayTireSounds)
                UpdateTireAudio();
        }

        #endregion

        #region Events

        private void OnCarDamaged(DamageInformation dmgInfo)
        {
            // Hits of 1 damage or less make no crash sound; for example 0.8 is ignored.
            if (dmgInfo.Damage > 1)
            {
                PlayCrashAudio(dmgInfo.Damage, car.VehicleDamage.MaxDamagePerHit);
            }
        }

        private void OnCarBroke(DamageInformation dmgInfo)
        {
            if (AudioSourceEngine)
                AudioSourceEngine.gameObject.SetActive(false);

            // Clearing the flag stops FixedUpdate from calling UpdateEngineAudio, which would
            // otherwise restart the disabled source.
            PlayEngineSounds = false;
        }

        #endregion

        #region Slip audio

        private void UpdateSlipAudio()
        {
            UpdateAudioSource(AudioSourceSlip, car.IsSlipping, SlipVolumeMax, SlipVolumeFadeSpeed);
        }

        /// <summary>
        ///     Updates the volume and play state of a given audio source
        /// </summary>
        /// <param name="audioSource">The audio source to update.</param>
        /// <param name="shouldPlay">Indicates whether the audio should play or not.</param>
        /// <param name="maxVolume">The maximum volume for the audio source.</param>
        /// <param name="fadeSpeed">The speed at which the volume should fade in or out.</param>
        private void UpdateAudioSource(AudioSource audioSource, bool shouldPlay, float maxVolume, float fadeSpeed)
        {
            if (!isAudioEnabled)
                return;

            if (shouldPlay)
            {
                // A stopped source restarts from volume 0 so it fades in rather than jumping to
                // full volume.
                if (!audioSource.isPlaying)
                {
                    audioSource.volume = 0f; // reset volume to 0.
                    audioSource.Play();
                }

                if (audioSource.volume != maxVolume)
                {
                    // Closes part of the gap each step: volume 0.5 toward 1.0 with factor 0.44
                    // becomes 0.72; the clamp keeps it within 0 and maxVolume.
                    audioSource.volume = Mathf.Clamp(
                        Mathf.Lerp(audioSource.volume, maxVolume, Time.deltaTime * fadeSpeed), 0, maxVolume);
                }
            }
            else if (!shouldPlay && audioSource.isPlaying)
            {
                // fade out and stop
                if (audioSource.volume > 0)
                {
                    audioSource.volume = Mathf.Clamp(
                        Mathf.Lerp(audioSource.volume, 0f, Time.deltaTime * fadeSpeed), 0, maxVolume);
                }

                // The source is stopped only once the fade has brought the volume to about zero,
                // so it does not cut off abruptly.
                if (Mathf.Approximately(audioSource.volume, 0))
                {
                    audioSource.Stop();
                }
            }
        }

        #endregion

        #region Engine audio

        private void UpdateEngineAudio()
        {
            if (!isAudioEnabled)
                return;

            if (!PlayEngineSounds)
                return;

            float maxRpm = car.EngineSettings.MaxRPM;
            float currentRpm = car.MotorRPM;

            // MotorRPM is kept between MinRPM and MaxRPM by the car, so this fraction never drops
            // below MinRPM/MaxRPM and never exceeds 1.
            float pitchAndVolumePercent = currentRpm / maxRpm;

            AudioSourceEngine.pitch = Mathf.Lerp(EnginePitchMin, EnginePitchMax, pitchAndVolumePercent);
            AudioSourceEngine.volume = Mathf.Lerp(EngineVolumeMin, EngineVolumeMax, pitchAndVolumePercent);

            if (!AudioSourceEngine.isPlaying)
                AudioSourceEngine.Play();
        }

        #endregion

        #region Tire audio

        public float TireVolumeMax = 0.4f;
        public float TireVolumeFadeSpeed = 20;
        public float TireMaxVolumeSpeedKmh = 20;

        private void UpdateTireAudio()
        {
            if (!isAudioEnabled)
                return;

            bool shouldBePlaying = false;

            // One grounded wheel is enough to keep tire contact audible.
            foreach (WheelCollider wheel in car.WheelColliders)
            {
                if (wheel.isGrounded)
                {
                    shouldBePlaying = true;
                }
            }

            if (shouldBePlaying)
            {
                if (!AudioSourceTires.isPlaying)
                {
                    AudioSourceTires.Play();
                }

                // Volume rises linearly up to TireMaxVolumeSpeedKmh; at 10 km/h of 20 the result
                // is 0.5 × 0.4 = 0.2, and negative speeds clamp to silence.
                float t = Mathf.Clamp(car.SpeedKmh / TireMaxVolumeSpeedKmh, 0, 1);

                float volume = Mathf.Lerp(0, TireVolumeMax, t);
                AudioSourceTires.volume = volume;
            }
            else if (!shouldBePlaying && AudioSourceTires.isPlaying)
            {
                AudioSourceTires.Stop();
            }

            if (!AudioSourceTires.isPlaying)
            {
                UpdateAudioSource(AudioSourceTires, shouldBePlaying && car.SpeedKmh > 0.1f, TireVolumeMax,
                    20f);
            }
        }

        #endregion

        #region Crash audio

        public void PlayCrashAudio(float damage, float maxDamagePerHit)
        {
            if (!PlayCrashSounds || CrashSounds.Length == 0)
                return;

            // The integer overload excludes the upper bound, so every index from 0 to Length − 1
            // is possible.
            int soundIndex = Random.Range(0, CrashSounds.Length);
            AudioClip soundClip = CrashSounds[soundIndex];

            // Fails while SetAudioEnabled(false) has deactivated the audio root, so no crash
            // sounds play then.
            if (AudioSourceCrash.isActiveAndEnabled)
            {
                // A random ±10% pitch stops repeated crashes from sounding identical.
                AudioSourceCrash.pitch = Random.Range(0.9f, 1.1f);
                AudioSourceCrash.PlayOneShot(soundClip);
            }
        }

        #endregion

        private AudioSource AddAudioSource(string name, AudioClip clip, bool autoPlay)
        {
            var go = new GameObject(name);

            go.transform.parent = audioRoot;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            var au = go.AddComponent<AudioSource>();
            au.clip = clip;
            // Every source loops and starts silent; callers fade or set the volume themselves.
            au.loop = true;
            au.volume = 0f;

            if (autoPlay)
                au.Play();

            return au;
        }

        public void SetAudioEnabled(bool enabled)
        {
            isAudioEnabled = enabled;
            // Deactivating the root also stops every child AudioSource, while the flag keeps the
            // update methods from restarting them.
            audioRoot.gameObject.SetActive(enabled);
        }
    }
}
