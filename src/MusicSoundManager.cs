using UnityEngine;

/// <summary>
/// Plays the background music, on the main camera. At start it applies the saved settings: music
/// stays off when "musicSetting" is "off", and all sound is muted when "soundSetting" is "off".
/// </summary>
public class MusicSoundManager : MonoBehaviour
{
    public AudioClip musicClip;

    private AudioSource audioSource;

    private string soundSetting = "soundSetting";
    private string musicSetting = "musicSetting";
    private string offState = "off";

    /// <summary>
    /// Setting it starts or stops the music.
    /// </summary>
    public bool isPlay
    {
        get { return audioSource.isPlaying; }
        set
        {
            if (value)
            {
                audioSource.clip = musicClip;
                audioSource.loop = true;
                audioSource.Play();
            }
            else
            {
                audioSource.Stop();
            }
        }
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        if (PlayerPrefs.GetString(soundSetting, string.Empty) == offState)
        {
            AudioListener.volume = 0;
        }
        isPlay = PlayerPrefs.GetString(musicSetting, string.Empty) != offState;
    }
}
