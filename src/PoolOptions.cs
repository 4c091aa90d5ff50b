/*
 * Holds the pooled copies of one prefab in two lists: inactive copies wait parented under the
 * container, and active copies have been handed out. Init pre-creates count copies. Active and
 * ActiveLocal reuse an inactive copy, or instantiate a new one when none is left, so the pool
 * grows without limit. Deactive moves a copy back to the inactive list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PoolOptions
{
    public GameObject prefab;

    [HideInInspector]
    public Transform _Container;

    [HideInInspector]
    public List<GameObject> active = new List<GameObject>();

    private List<GameObject> inactive = new List<GameObject>();

    /// <summary>
    /// Number of copies Init creates up front; with zero or less it creates none, and each request
    /// then instantiates until copies are returned.
    /// </summary>
    public int count = 1;


    public void Init(Transform parent)
    {
        _Container = parent;



        for (int i = 0; i < count; i++)
        {
            GameObject obj = MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            obj.name = prefab.name;
            obj.transform.SetParent(_Container);
            inactive.Add(obj);
            obj.SetActive(false);
        }
    }


    public GameObject Active(Vector3 pos, Quaternion ros)
    {

        GameObject go = null;
        if (inactive.Count == 0)
        {
            go = MonoBehaviour.Instantiate(prefab, pos, ros);
            go.name = prefab.name;
            go.transform.SetParent(_Container);
            go.SetActive(true);
            active.Add(go);
        }
        else
        {
            // Takes from the front while Deactive appends to the back, so copies are reused in the
            // order they were returned.
            go = inactive[0];
            go.transform.position = pos;
            go.transform.rotation = ros;
            go.SetActive(true);
            inactive.RemoveAt(0);
            active.Add(go);
        }

        return go;
    }

    public GameObject ActiveLocal(Vector3 localPos, Quaternion localRos, Transform parent)
    {
        GameObject go = null;

        if (inactive.Count == 0)
        {
            go = MonoBehaviour.Instantiate(prefab);
            go.name = prefab.name;
            // SetParent keeps the world transform by default, so the local position, rotation and
            // scale are written afterwards to place the copy relative to parent.
            go.transform.SetParent(parent);
            go.transform.localPosition = localPos;
            go.transform.localRotation = localRos;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            active.Add(go);
        }
        else
        {
            go = inactive[0];
            go.transform.SetParent(parent);
            go.transform.localPosition = localPos;
            go.transform.localRotation = localRos;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            inactive.RemoveAt(0);
            active.Add(go);
        }

        return go;
    }

    public void Deactive(GameObject obj)
    {
        obj.transform.SetParent(_Container);
        obj.SetActive(false);
        active.Remove(obj);
        inactive.Add(obj);
    }

    public void DeactiveAll()
    {
        // Walks backward because Deactive removes each entry from active while the loop runs.
        for (int i = active.Count - 1; i >= 0; i--)
        {
            Deactive(active[i]);
        }
    }
}
