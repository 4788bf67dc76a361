// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// AudioSource, AudioClip and AudioListener hold their state (playing, volume, clip...) and record one-shots
// (stand-in-only OneShotCount) so a test can read them. No sound is made; clips never end.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool isPlaying => playing && isActiveAndEnabled;

        public int OneShotCount { get; private set; }

        public void Play()
        {
            if (Playable())
                playing = clip != null;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!Playable())
                return;
            OneShotCount++;
        }

        bool Playable()
        {
            if (!isActiveAndEnabled)
                Debug.LogWarning("Can not play a disabled audio source");
            return isActiveAndEnabled;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
