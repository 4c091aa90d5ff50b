using UnityEngine;

/// <summary>
/// A MonoBehaviour that registers itself as the one instance of its type when it wakes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; set; }

    protected virtual void Awake()
    {
        Instance = this as T;
        InitInAwake();
    }

    public virtual void InitInAwake()
    {
    }
}
