/*
 * Thin static wrappers over Object.Instantiate that clone a component prefab, a GameObject prefab,
 * or a component prefab at a given position and rotation, returning the copy typed like the input.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace SRDebugger
{
    public static class SRInstantiate
    {
        public static T Instantiate<T>(T prefab) where T : Component
        {
            return Object.Instantiate(prefab);
        }

        public static GameObject Instantiate(GameObject prefab)
        {
            return Object.Instantiate(prefab);
        }

        public static T Instantiate<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            return Object.Instantiate(prefab, position, rotation);
        }
    }
}
