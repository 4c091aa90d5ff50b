// Stand-in for UnityEngine.ParticleSystem and Animator (Unity is not here): play state and parameters only,
// as nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float duration = 5;
        private bool loop = true;
        private bool playing;
        private float playedAt;

        /// <summary>A system that does not loop stops by itself once its duration has passed.</summary>
        public bool isPlaying => playing && (loop || Time.time - playedAt < duration);
        public MainModule main => new MainModule(this);

        /// <summary>The main settings, as a view on the system (as Unity).</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
        }

        public void Play(bool withChildren = true) => SetPlaying(true, withChildren);
        public void Stop(bool withChildren = true) => SetPlaying(false, withChildren);

        private void SetPlaying(bool playing, bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                p.playing = playing;
                p.playedAt = Time.time;
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    /// <summary>Editor drawing aids: there is no editor view here, so lines are not drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
