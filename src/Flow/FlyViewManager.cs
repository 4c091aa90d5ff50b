using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pays collected coins with coin icons that fly to the coin counter; the coins are added when
/// the last icon lands.
/// </summary>
public class FlyViewManager : MonoBehaviour
{
    public static FlyViewManager instance;

    [SerializeField] private GameObject coinPrefab;
    [SerializeField] private int coinCount = 8;
    [SerializeField] private float scatterDistance = 150f;
    [SerializeField] private float flyTime = 0.6f;

    private Transform targetTran;

    /// <summary>
    /// The text that shows the balance once the coins land.
    /// </summary>
    public Text StoreSth { get; set; }

    public Transform FlyObjParent { get; set; }

    private void Awake()
    {
        instance = this;
        coinPrefab.SetActive(false);
    }

    public void SetTargetTran(Transform target)
    {
        targetTran = target;
    }

    /// <summary>
    /// Coin icons start at pos (first scattered around it when scatter is set), fly one after
    /// another to the target, then the value is paid and onCollected runs.
    /// </summary>
    public void Collect(double value, Vector3 pos, bool scatter = true, Callback onCollected = null)
    {
        Text store = StoreSth;
        Transform target = targetTran;
        int landed = 0;
        Callback<GameObject> flyToTarget = coin =>
        {
            coin.transform.DOMove(target.position, flyTime).SetEase(Ease.InQuad).OnComplete(() =>
            {
                Destroy(coin);
                landed++;
                if (landed == coinCount)
                {
                    GameController.instance.AddCoin(value);
                    store.text = GameController.instance.GetCoin().ToCurrency();
                    if (onCollected != null)
                    {
                        onCollected();
                    }
                }
            });
        };
        for (int i = 0; i < coinCount; i++)
        {
            GameObject coin = Instantiate(coinPrefab, FlyObjParent);
            coin.SetActive(true);
            coin.transform.position = pos;
            Vector3 offset = scatter
                ? new Vector3(Random.Range(-scatterDistance, scatterDistance), Random.Range(-scatterDistance, scatterDistance), 0f)
                : Vector3.zero;
            // Each icon waits its turn at its spot, so they reach the counter one after another.
            coin.transform.DOLocalMove(coin.transform.localPosition + offset, 0.3f + i * 0.05f).OnComplete(() => flyToTarget(coin));
        }
    }
}
