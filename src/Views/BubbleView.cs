using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bubble rising from a tree's roots at each second's income, fading as it goes, then back to
/// its pool.
/// </summary>
public class BubbleView : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private float riseHeight = 100f;
    [SerializeField]
    private float duration = 1f;

    public void Init(bool tutorial)
    {
        string pool = tutorial ? "BubbleTutorial" : "Bubble";
        var color = image.color;
        color.a = 1f;
        image.color = color;
        image.DOKill();
        image.DOFade(0f, duration);
        transform.DOKill();
        transform.DOLocalMove(transform.localPosition + new Vector3(0f, riseHeight, 0f), duration)
            .OnComplete(() => ObjectPoolManager.instance._Pool[pool].DeSpawn(gameObject));
    }
}
