using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Missing art: each empty serialized Sprite or AudioClip field of a built object gets a blank
    /// placeholder named after the field, so what the game shows or plays can be read by name.
    /// </summary>
    public static class Placeholders
    {
        public static void Fill(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialized = field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized || field.GetValue(behaviour) as Object != null)
                    {
                        continue;
                    }
                    if (field.FieldType == typeof(Sprite))
                    {
                        field.SetValue(behaviour, new Sprite { name = field.Name });
                    }
                    else if (field.FieldType == typeof(AudioClip))
                    {
                        field.SetValue(behaviour, new AudioClip { name = field.Name });
                    }
                }
            }
        }
    }
}
