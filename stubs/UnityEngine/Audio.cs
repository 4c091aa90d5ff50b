// Stand-in for UnityEngine.AudioSource (Unity is not here): each sound played is a "[sound] clip" line on stderr,
// and a sound stopped while it plays is "[sound] stop clip".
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

        /// <summary>A sound that plays stops: "[sound] stop clip".</summary>
        public void Stop()
        {
            if (isPlaying && isActiveAndEnabled) System.Console.Error.WriteLine("[sound] stop " + clip.name);
            playing = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            if (oneShot != null) Sound(oneShot);
        }

        private void Sound(AudioClip sound)
        {
            // Heard even when it starts silent: a cross-fade raises the volume of the new clip.
            if (!mute && isActiveAndEnabled) System.Console.Error.WriteLine("[sound] " + sound.name);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Named by SoundManager's imports only.</summary>
    public class AudioMixer : Object { }
}
