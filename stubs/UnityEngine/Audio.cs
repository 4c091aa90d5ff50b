// Stand-in for UnityEngine.AudioSource (Unity is not here): each sound played is a "[sound] clip" line on stderr.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        private bool playing;
        private float startTime;

        /// <summary>From Play until Stop, or until the clip's length has passed when not looping.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = clip != null;
            startTime = Time.time;
            if (playing) Sound(clip);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            if (oneShot != null) Sound(oneShot);
        }

        private void Sound(AudioClip sound)
        {
            if (!mute && volume > 0 && isActiveAndEnabled) System.Console.Error.WriteLine("[sound] " + sound.name);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Named by SoundManager's imports only.</summary>
    public class AudioMixer : Object { }
}
