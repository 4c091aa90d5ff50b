/*
 * Plays the evolve-tree particle from the start, then after its main duration stops it and returns
 * this object to the "ParticleEvolveTree" pool.
 */
using UnityEngine;

public class ParticleEvolveTree : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem evolveParticle;

    public void Init()
    {
        // The stop comes first so that an instance reused from the pool restarts its particles
        // from the beginning.
        evolveParticle.Stop(true);
        evolveParticle.Play(true);
        TaskUtil.Schedule(this, delegate
        {
            evolveParticle.Stop();
            ObjectPoolManager.instance._Pool["ParticleEvolveTree"]
                             .DeSpawn(gameObject);
        }, evolveParticle.main.duration);
    }
}
