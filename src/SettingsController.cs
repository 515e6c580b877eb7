/*
 * Runs the settings panel: OnEnable rebuilds the language dropdown, shows the player name and ID
 * and sets the sound and music labels, and the button handlers apply changes. Sound and music
 * store only an off marker in PlayerPrefs; a missing key means on, so each toggle either writes
 * the marker or deletes the key. Each label names the action its button will perform, so it uses
 * the on key while the setting is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    public LocalizationDictionary localizationDictionary;
    public PlayerStatsSO statsSO;
    public Dropdown dropdown;
    public Transform settingsPanel;
    public InputField inputField;

    private MusicSoundManager musicSource;

    public Text soundButtonText;
    public Text musicButtonText;
    public Text idText;

    private string soundSetting = "soundSetting";
    private string soundOffState = "off";
    private string musicContainer = "MainCamera";
    private string musicSetting = "musicSetting";
    private string musicOffState = "off";

    private string onSoundText = "_OnSound";
    private string offSoundText = "_OffSound";
    private string onMusicText = "_OnMusic";
    private string offMusicText = "_OffMusic";

    private string gameManagerTag = "GameManager";

    private void OnEnable()
    {
        dropdown.options.Clear();
        foreach (Languages item in System.Enum.GetValues(typeof(Languages)))
        {
            dropdown.options.Add(new Dropdown.OptionData(item.ToString()));
        }
        // Selecting by the enum's integer value matches the dropdown index only when Languages
        // values run from 0 without gaps, since options are added in value order.
        dropdown.value = (int)localizationDictionary.language;
        inputField.text = statsSO.playerManager.currentPlayerStats.playerName;
        // Found by tag each time the panel is enabled; the lookup needs an active object with that
        // tag.
        musicSource = GameObject.FindGameObjectWithTag(musicContainer).GetComponent<MusicSoundManager>();

        SetSoundAndMusicLabels();
        idText.text = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>().currentID;
    }

    private void SetSoundAndMusicLabels()
    {
        if (PlayerPrefs.GetString(soundSetting, string.Empty) == soundOffState)
        {
            soundButtonText.text = localizationDictionary.GetLocalizedValueName(onSoundText, "not localized");
        }
        else
        {
            soundButtonText.text = localizationDictionary.GetLocalizedValueName(offSoundText, "not localized");
        }
        if (PlayerPrefs.GetString(musicSetting, string.Empty) == musicOffState)
        {
            musicButtonText.text = localizationDictionary.GetLocalizedValueName(onMusicText, "not localized");
        }
        else
        {
            musicButtonText.text = localizationDictionary.GetLocalizedValueName(offMusicText, "not localized");
        }
    }


    public void LanguageSelect()
    {
        // Reloads text for the chosen language, then refreshes this controller's labels and the
        // other localized children.
        localizationDictionary.LoadLocalizedText((Languages)dropdown.value);
        SetSoundAndMusicLabels();

        // Without an includeInactive argument this finds only active components, so inactive texts
        // are not refreshed here.
        LocalizedUIText[] localizedTexts = GetComponentsInChildren<LocalizedUIText>();
        foreach (LocalizedUIText localizedText in localizedTexts)
        {
                localizedText.Localize();
        }
        foreach (Transform child in transform)
        {
            // Toggling each active child off and on reruns their OnEnable, refreshing text built
            // there; this controller's own labels are set above.
            if (child.gameObject.activeInHierarchy == true)
            {
                child.gameObject.SetActive(false);
                child.gameObject.SetActive(true);
            }
            

        }

    }
    public void ShowSettings()
    {
        settingsPanel.gameObject.SetActive(true);
    }
    public void Confirm()
    {
        // The name is changed only when the input differs, and the panel closes either way.
        if (inputField.text != statsSO.playerManager.currentPlayerStats.playerName)
        {
            statsSO.playerManager.ChangeName(inputField.text);
        }

        settingsPanel.gameObject.SetActive(false);
    }

    public void Sound()
    {
        if (PlayerPrefs.GetString(soundSetting, string.Empty) == soundOffState)
        {
            AudioListener.volume = 1;
            // Deleting instead of storing an on value keeps the rule that an absent key means on.
            PlayerPrefs.DeleteKey(soundSetting);
            soundButtonText.text = localizationDictionary.GetLocalizedValueName(offSoundText, "not localized");

        }
        else
        {
            // AudioListener.volume is global, so this mutes all audio.
            AudioListener.volume = 0;
            PlayerPrefs.SetString(soundSetting, soundOffState);
            soundButtonText.text = localizationDictionary.GetLocalizedValueName(onSoundText, "not localized");
        }
    }
    public void Music()
    {
        if (PlayerPrefs.GetString(musicSetting, string.Empty) == musicOffState)
        {
            // Music uses the manager's isPlay flag rather than the listener volume, so it can be
            // off while sounds play.
            musicSource.isPlay = true;
            PlayerPrefs.DeleteKey(musicSetting);
            musicButtonText.text = localizationDictionary.GetLocalizedValueName(offMusicText, "not localized");
        }
        else
        {
            musicSource.isPlay = false;
            PlayerPrefs.SetString(musicSetting, musicOffState);
            musicButtonText.text = localizationDictionary.GetLocalizedValueName(onMusicText, "not localized");
        }
    }
    public void CopyID()
    {
        // Copies the ID shown on the panel to the system clipboard.
        GUIUtility.systemCopyBuffer = idText.text;
    }
}
