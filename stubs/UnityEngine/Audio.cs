// Stand-in for the Unity engine: the audio device. Clips are names; a source keeps what it plays and
// reports each change so that a host can print it.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        // Raised with "play", "stop", "oneshot" or "volume".
        public static event Action<AudioSource, AudioClip, string> Reported;

        float level = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public float volume
        {
            get => level;
            set { level = Math.Clamp(value, 0f, 1f); Reported?.Invoke(this, clip, "volume"); }
        }

        public void Play() { isPlaying = clip != null; Reported?.Invoke(this, clip, "play"); }
        public void Stop() { isPlaying = false; Reported?.Invoke(this, clip, "stop"); }
        public void PlayOneShot(AudioClip oneShot) => Reported?.Invoke(this, oneShot, "oneshot");
    }
}
