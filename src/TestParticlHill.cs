using UnityEngine;

/// <summary>
/// Plays the heal particles of an enemy that was healed; on the enemy's hillParticle object.
/// </summary>
public class TestParticlHill : MonoBehaviour
{
    public ParticleSystem hillParticle;

    public void Emit()
    {
        hillParticle.Play();
    }
}
