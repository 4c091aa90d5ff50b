/*
 * Base type for a power-up's particle effect, tagged with its power-up type; Activate and
 * DeActivate do nothing unless overridden.
 */
using UnityEngine;

public class PowerupParticle : MonoBehaviour
{
    public PowerUpType powerUpType;
    public ParticleSystem particle;
    public virtual void Activate(float powerupActivateTime)
    {

    }

    public virtual void DeActivate()
    {

    }
}
