// Stand-in for UnityEngine's asset types (Unity is not here): ScriptableObject, and art that is only a
// named placeholder (Sprite, AudioClip).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)System.Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>A placeholder picture: a name and a pixel size (100 x 100 unless set).</summary>
    public sealed class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
    }

    /// <summary>A placeholder sound: a name and a length in seconds (1 unless set).</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1;
    }
}
