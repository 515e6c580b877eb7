/*
 * Plays each interface sound through the single AudioSource taken from this object in Awake. Every
 * public method hands its own clip to Play, which sets the clip on the source and restarts it.
 */
using UnityEngine;

/// <summary>
/// Plays the interface sounds, on the same object as InterfaceController, through its AudioSource.
/// </summary>
public class InterfaceSoundManager : MonoBehaviour
{
    public AudioClip openInventoryClip;
    public AudioClip openBoxClip;
    public AudioClip closeBoxClip;
    public AudioClip openCraftClip;
    public AudioClip openTechClip;
    public AudioClip closePageClip;
    public AudioClip dieScreenClip;

    /// <summary>
    /// Shared by every clip, so a new interface sound cuts off one that is still playing.
    /// </summary>
    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void OpenInventory()
    {
        Play(openInventoryClip);
    }

    public void OpenBox()
    {
        Play(openBoxClip);
    }

    public void CloseBox()
    {
        Play(closeBoxClip);
    }

    public void OpenCraft()
    {
        Play(openCraftClip);
    }

    public void OpenTech()
    {
        Play(openTechClip);
    }

    public void ClosePage()
    {
        Play(closePageClip);
    }

    public void DieScreen()
    {
        Play(dieScreenClip);
    }

    private void Play(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
}
