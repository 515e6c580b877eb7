using UnityEngine;

/// <summary>
/// Plays an enemy's sounds, called by its animation events, through the AudioSource on the enemy.
/// </summary>
public class EnemySoundManager : MonoBehaviour
{
    public AudioClip closeAttackClip;
    public AudioClip distanceAttackClip;
    public AudioClip spellAttackClip;
    public AudioClip runningClip;
    public AudioClip prepareBowClip;
    public AudioClip deathClip;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void CloseAttackSound()
    {
        Play(closeAttackClip);
    }

    public void DistanceAttackSound()
    {
        Play(distanceAttackClip);
    }

    public void SpellAttackSound()
    {
        Play(spellAttackClip);
    }

    /// <summary>
    /// Footsteps do not cut off a sound that is still playing.
    /// </summary>
    public void Runnig()
    {
        if (!audioSource.isPlaying)
        {
            Play(runningClip);
        }
    }

    public void PrepareBow()
    {
        Play(prepareBowClip);
    }

    public void Death()
    {
        Play(deathClip);
    }

    private void Play(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
}
