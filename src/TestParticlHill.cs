using UnityEngine;

/// <summary>
/// Plays the heal particles of an enemy that was healed; on the enemy's hillParticle object.
/// </summary>
public class TestParticlHill : MonoBehaviour
{
    public ParticleSystem hillParticle;

    private void Awake()
    {
        if (hillParticle == null)
        {
            hillParticle = GetComponent<ParticleSystem>();
        }
    }

    public void Emit()
    {
        if (hillParticle != null)
        {
            hillParticle.Play();
        }
    }
}
