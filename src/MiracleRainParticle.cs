/// <summary>
/// Plays the miracle rain particle effect on activation, enabling its object first if inactive, and
/// stops it on deactivation.
/// </summary>
public class MiracleRainParticle : PowerupParticle
{
    public override void Activate(float powerupActivateTime)
    {
        if (!particle.gameObject.activeInHierarchy)
            particle.gameObject.SetActive(true);
        particle.Play();
    }

    public override void DeActivate()
    {
        particle.Stop();
    }
}
