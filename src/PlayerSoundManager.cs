using UnityEngine;

/// <summary>
/// Plays the player's own sounds through the AudioSource on the player.
/// </summary>
public class PlayerSoundManager : MonoBehaviour
{
    public AudioClip eatClip;
    public AudioClip drinkClip;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayerEat()
    {
        Play(eatClip);
    }

    public void PlayerDrink()
    {
        Play(drinkClip);
    }

    private void Play(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
}
