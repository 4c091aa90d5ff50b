/*
 * Groups several PoolOptions, one per prefab, under one GameObject, registers itself with
 * ObjectPoolManager on wake, and pre-creates each option's copies as children of its own
 * transform. Spawn and SpawnLocal choose the first option whose prefab matches, by name or by
 * reference, and pass the request to it. DeSpawn finds the option whose active list holds the
 * object and returns the object there.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    public List<PoolOptions> _PoolOptions = new List<PoolOptions>();

    private void Awake()
    {
        ObjectPoolManager.instance.AddNewPool(this);

        for (int i = 0; i < _PoolOptions.Count; i++)
        {
            _PoolOptions[i].Init(transform);
        }
    }

    /// <summary>
    /// Matches against prefab.name, so if two options have prefabs with the same name, the first
    /// one wins; with no match it logs an error and returns null.
    /// </summary>
    public GameObject Spawn(string prefabname, Vector3 pos, Quaternion ros)
    {
        for (int i = 0; i < _PoolOptions.Count; i++)
        {
            if (_PoolOptions[i].prefab.name.Equals(prefabname))
            {
                return _PoolOptions[i].Active(pos, ros);
            }
        }
        Debug.LogError("Gameobject does not exist in list Pool!");
        return null;
    }

    public GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion ros)
    {
        for (int i = 0; i < _PoolOptions.Count; i++)
        {
            if (_PoolOptions[i].prefab.Equals(prefab))
            {
                return _PoolOptions[i].Active(pos, ros);
            }
        }
        Debug.LogError("Gameobject does not exist in list Pool!");
        return null;
    }

    public GameObject SpawnLocal(GameObject prefab, Vector3 localPos, Quaternion localRos, Transform parent)
    {
        for (int i = 0; i < _PoolOptions.Count; i++)
        {
            if (_PoolOptions[i].prefab.Equals(prefab))
            {
                return _PoolOptions[i].ActiveLocal(localPos, localRos, parent);
            }
        }
        Debug.LogError("Gameobject does not exist in list Pool!");
        return null;
    }

    /// <summary>
    /// Logs an error and changes nothing when no option lists obj as active.
    /// </summary>
    public void DeSpawn(GameObject obj)
    {
        for (int i = 0; i < _PoolOptions.Count; i++)
        {
            if (_PoolOptions[i].active.Contains(obj))
            {
                _PoolOptions[i].Deactive(obj);
                return;
            }
        }
        Debug.LogError("Gameobject " + obj.name + " does not exist in active list!");
    }

    public void DeActiveAll()
    {
        for (int i = _PoolOptions.Count - 1; i >= 0; i--)
        {
            _PoolOptions[i].DeactiveAll();
        }
    }
}
