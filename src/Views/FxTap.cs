using UnityEngine;

/// <summary>
/// The burst where a finger taps a tree; it goes back to its pool when it has played.
/// </summary>
public class FxTap : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private float lifeTime = 0.5f;

    public void Init(bool isTutorial)
    {
        // Taps during the tutorial come from their own pool, drawn above the tutorial overlay.
        string pool = isTutorial ? "FxTapTutorial" : "FxTap";
        particle.Play();
        TaskUtil.Schedule(this, () => ObjectPoolManager.instance._Pool[pool].DeSpawn(gameObject), lifeTime);
    }
}
