using UnityEngine;

/// <summary>
/// Plays the hit particles of an enemy that survives a hit.
/// </summary>
public class MobParticleController : MonoBehaviour
{
    public ParticleSystem hitParticle;

    public void EmitParticles()
    {
        hitParticle.Play();
    }
}
