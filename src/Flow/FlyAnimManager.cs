using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flies a copy of a reward picture from where it was won to where it goes.
/// </summary>
public class FlyAnimManager : MonoBehaviour
{
    public static FlyAnimManager instance;

    [SerializeField] private float flyTime = 0.8f;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A copy of obj under parent moves from one world point to the other and is then removed.
    /// </summary>
    public void FlyTo(GameObject obj, Vector3 from, Vector3 to, Transform parent)
    {
        GameObject copy = Instantiate(obj, parent);
        copy.transform.position = from;
        copy.transform.DOMove(to, flyTime).SetEase(Ease.InBack).OnComplete(() => Destroy(copy));
    }
}
