/*
 * Turns its object into a sound point: Awake sets the AudioSource to full 3D with linear falloff
 * to maxDistance and hides the mesh. After that, each physics step starts a random clip whenever
 * the source is idle.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PointSoundManager : MonoBehaviour
{
    [HideInInspector]
    public AudioSource audioSource;
    public List<AudioClip> pointSounds;
    public float maxDistance = 45;
    [SoundBar]
    public float volumePointSound = 1;

    void Awake()
    {
        this.audioSource = gameObject.GetComponent<AudioSource>();
        this.audioSource.maxDistance = this.maxDistance;
        audioSource.spatialBlend = 1;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        // Expects a MeshRenderer on this object, which is hidden at runtime.
        gameObject.GetComponent<MeshRenderer>().enabled = false;
    }

    public void FixedUpdate()
    {
        if (audioSource.isPlaying == false)
        {
            PlaySound();
        }
    }

    public void PlaySound()
    {
        if (pointSounds != null && pointSounds.Count > 0)
        {
            // The integer form of Random.Range excludes its maximum, so any index from 0 to
            // Count-1 can come up, repeats included.
            audioSource.clip = pointSounds[Random.Range(0, pointSounds.Count)];
            audioSource.volume = volumePointSound;
            audioSource.Play();
        }
    }
}
