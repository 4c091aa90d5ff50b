using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The oxygen a tree gives, rising and fading above it, then back to its pool. It shows in the
/// bug colour while a bug cuts the tree's income.
/// </summary>
public class OxigenView : MonoBehaviour
{
    [SerializeField]
    private Text valueText;
    [SerializeField]
    private Color normalColor = Color.white;
    [SerializeField]
    private Color bugColor = Color.red;
    [SerializeField]
    private float riseHeight = 150f;
    [SerializeField]
    private float duration = 1f;

    public void Init(double value, bool bug, bool tutorial)
    {
        // The bug tutorial's oxygen comes from its own pool, drawn above the tutorial overlay.
        string pool = tutorial ? "OxigenTutorial" : "Oxigen";
        valueText.text = "+" + value.ToCurrency();
        valueText.color = bug ? bugColor : normalColor;
        valueText.DOKill();
        valueText.DOFade(0f, duration);
        transform.DOKill();
        transform.DOLocalMove(transform.localPosition + new Vector3(0f, riseHeight, 0f), duration)
            .OnComplete(() => ObjectPoolManager.instance._Pool[pool].DeSpawn(gameObject));
    }
}
