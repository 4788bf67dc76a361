using UnityEngine;
using ZalvaTor.Core.Managers;

namespace ZalvaTor.Audio
{
    /// <summary>
    /// Master volume (AudioListener.volume) and the player's persisted sound on/off setting.
    /// </summary>
    public class AudioManager : Manager<AudioManager>
    {
        private const string SoundEnabledKey = "AUDIO_SOUND_ENABLED";

        public float Volume
        {
            get { return AudioListener.volume; }
            set { AudioListener.volume = value; }
        }

        /// <summary>
        /// On by default; setting it saves it and mutes or restores the volume.
        /// </summary>
        public bool SoundEnabled
        {
            get { return PlayerPrefs.GetInt(SoundEnabledKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(SoundEnabledKey, value ? 1 : 0);
                PlayerPrefs.Save();
                Volume = value ? 1f : 0f;
            }
        }

        protected override void AwakeManager()
        {
            Volume = SoundEnabled ? 1f : 0f;
        }
    }
}
