// Stand-in for Unity's UnityEngine.Playables: graphs, playables and script playables whose
// behaviour is a copy of the template they are created from (as Unity clones it).
using System;

namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour { }

    public interface IPlayableAsset
    {
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct PlayableGraph
    {
        public static PlayableGraph Create()
        {
            return new PlayableGraph();
        }
    }

    public struct Playable
    {
        internal IPlayableBehaviour behaviour;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        private T behaviour;

        // The playable gets its own behaviour: a clone of the template, or a new one without template.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            return new ScriptPlayable<T> { behaviour = template == null ? new T() : (T)((ICloneable)template).Clone() };
        }

        public T GetBehaviour()
        {
            return behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable { behaviour = playable.behaviour };
        }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            return new ScriptPlayable<T> { behaviour = (T)playable.behaviour };
        }
    }
}
