/*
 * Tests the car's audio component on a car from CarBuilder. The engine sound's pitch and volume
 * follow motor RPM, and crash one-shots play only above a damage threshold. Slip and tyre sounds
 * follow the wheels' ground contact and the car's speed; breaking stops the engine, and audio can
 * be muted. The constructor resets the scene, spawns a car and runs one frame so the sources
 * exist. Because the car reads its wheels after the audio's step, most checks run two fixed frames
 * before reading volumes.
 */
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;

namespace RenviRel.Tests.Vehicles
{
    public class CarAudioTests
    {
        readonly AdvancedCar car;
        AdvancedCarAudio Audio => car.VehicleAudio;

        public CarAudioTests()
        {
            CarBuilder.ResetScene();
            car = CarBuilder.Build();
            Host.RunFrame();
        }

        void HitWall(float speed) =>
            CarBuilder.Hit(car, car.GetComponent<BoxCollider>(), CarBuilder.Wall(), new Vector3(0f, 0f, -speed), new Vector3(0f, 0f, 2f));

        [Fact]
        public void TheEngineFollowsRpmAndAHardHitPlaysACrash()
        {
            // Gear 1 with 250 RPM on every wheel gives the RPM in the comment below; two seconds
            // lets the sound settle.
            car.GearIndex = 1;
            car.WheelColliders.ForEach(wheel => wheel.rpm = 250f);
            Host.RunSeconds(2f);

            // 1000 + 250 * 3 * 3 = 3250 RPM of 6000
            Assert.True(Audio.AudioSourceEngine.isPlaying);
            // Pitch maps 0–6000 RPM onto 0.6–1.4 and volume onto 0.6–1; at 3250 RPM the fraction
            // is about 0.542, giving a pitch of about 1.033 and a volume of about 0.817.
            Assert.Equal(Mathf.Lerp(0.6f, 1.4f, car.MotorRPM / 6000f), Audio.AudioSourceEngine.pitch, 4);
            Assert.Equal(Mathf.Lerp(0.6f, 1f, car.MotorRPM / 6000f), Audio.AudioSourceEngine.volume, 4);
            Assert.Equal(3250f, car.MotorRPM, 0);

            // The 9 and 11 hits give 0.81 and 1.21 damage, so the crash threshold lies between
            // them: the first hit plays nothing and the second plays one.
            HitWall(9f); // 0.81 damage
            Assert.Equal(0, Audio.AudioSourceCrash.OneShotCount);
            HitWall(11f); // 1.21 damage
            Assert.Equal(1, Audio.AudioSourceCrash.OneShotCount);
        }

        [Fact]
        public void SourcesAreCreatedOnlyForEnabledSounds()
        {
            var prefab = CarBuilder.CreatePrefab();
            prefab.GetComponent<AdvancedCarAudio>().PlaySlipSounds = false;
            prefab.GetComponent<AdvancedCarAudio>().PlayCrashSounds = false;

            // Sources are checked right after Instantiate with no frame run, so they are created
            // during spawning and only for sounds still enabled.
            var audio = CarBuilder.Spawn(prefab).VehicleAudio;

            Assert.NotNull(audio.AudioSourceEngine);
            Assert.NotNull(audio.AudioSourceTires);
            Assert.Null(audio.AudioSourceSlip);
            Assert.Null(audio.AudioSourceCrash);
        }

        [Fact]
        public void TheSlipSoundFadesInAndOut()
        {
            CarBuilder.SetGrounded(car, true, 1f);
            // the car reads its wheels after the audio's step, so the sound follows a step later
            Host.RunFrame(0.02f);
            Host.RunFrame(0.02f);
            // After two frames the volume is above zero but below 0.5, showing it fades in rather
            // than jumping.
            var first = Audio.AudioSourceSlip.volume;
            // Half a second more brings the slip sound to full volume.
            Host.RunSeconds(0.5f);

            Assert.True(first > 0f && first < 0.5f);
            Assert.Equal(1f, Audio.AudioSourceSlip.volume, 2);

            // Slip goes back to zero; two frames later the sound still plays below 0.6, so it
            // fades out rather than cutting off.
            CarBuilder.SetGrounded(car, true);
            Host.RunFrame(0.02f);
            Host.RunFrame(0.02f);
            Assert.True(Audio.AudioSourceSlip.isPlaying);
            Assert.True(Audio.AudioSourceSlip.volume < 0.6f);
            // it stops once the fade reaches (float) zero
            Host.RunSeconds(5f);
            Assert.False(Audio.AudioSourceSlip.isPlaying);
        }

        [Fact]
        public void TyreVolumeFollowsSpeedWhileGrounded()
        {
            CarBuilder.SetGrounded(car, true);
            // 10 km/h expressed in m/s; at this speed the tyre volume comes out at 0.2.
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f / 3.6f);
            Host.RunFrame(0.02f);
            Host.RunFrame(0.02f);

            Assert.True(Audio.AudioSourceTires.isPlaying);
            Assert.Equal(0.2f, Audio.AudioSourceTires.volume, 3);

            // One frame after the wheels leave the ground the tyre sound has stopped, with no
            // fade.
            CarBuilder.SetGrounded(car, false);
            Host.RunFrame(0.02f);
            Assert.False(Audio.AudioSourceTires.isPlaying);
        }

        [Fact]
        public void BreakingStopsTheEngine()
        {
            // Half a second after breaking, the engine sound is no longer playing.
            car.VehicleDamage.Break();
            Host.RunSeconds(0.5f);

            Assert.False(Audio.AudioSourceEngine.isPlaying);
        }

        [Fact]
        public void SetAudioEnabledMutesAndUnmutes()
        {
            Audio.SetAudioEnabled(false);

            Assert.False(Audio.IsAudioEnabled);
            Assert.False(Audio.AudioSourceEngine.isPlaying);
            // A hit at 20, well above the 11 that played a crash earlier, plays nothing while
            // audio is off.
            HitWall(20f);
            Assert.Equal(0, Audio.AudioSourceCrash.OneShotCount);

            // Setting the property back to true restarts the engine sound at once, without running
            // a frame.
            Audio.IsAudioEnabled = true;
            Assert.True(Audio.AudioSourceEngine.isPlaying);
        }
    }
}
