/*
 * Keeps a scene-wide registry of Pool components keyed by their GameObject name, filled by each
 * Pool as it wakes. Callers use it to deactivate the pooled objects all at once, to deactivate all
 * but the particle and glow pools, or to deactivate only the ball pool or only the star pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by Pool.Awake, so this component must wake before any Pool does.
    /// </summary>
    public static ObjectPoolManager instance;

    public Dictionary<string, Pool> _Pool = new Dictionary<string, Pool>();

    public GameObject bugPrefab;
    public GameObject oxigenPrefab;
    public GameObject bubblePrefab;
    public GameObject particleUpgradeTreePrefab;
    public GameObject particleEvolveTreePrefab;
    public GameObject particlePlantTreePrefab;
    public GameObject fxTapPrefab;
    public GameObject birdFlyBoxPrefab;

    private const string ball_pool = "Ball";
    private const string star_pool = "Star";
    private const string Particle_Pool = "BallParticle";
    private const string Glow_Pool = "BallGlow";

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Skips a pool already stored as a value, but Dictionary.Add throws ArgumentException if a
    /// different pool already holds the same name.
    /// </summary>
    public void AddNewPool(Pool pool)
    {
        if (!_Pool.ContainsValue(pool))
        {
            _Pool.Add(pool.name, pool);
        }
    }

    public void DeSpawnAllButIgnoreParticle()
    {
        foreach (string s in _Pool.Keys)
        {
            if (!s.Equals(Particle_Pool) && !s.Equals(Glow_Pool))
            {
                _Pool[s].DeActiveAll();
            }
        }
    }

    public void DeSpawnBall()
    {
        foreach (string s in _Pool.Keys)
        {
            if (s.Equals(ball_pool))
            {
                _Pool[s].DeActiveAll();
            }
        }
    }

    public void DeSpawnStar()
    {
        foreach (string s in _Pool.Keys)
        {
            if (s.Equals(star_pool))
            {
                _Pool[s].DeActiveAll();
            }
        }
    }


}
