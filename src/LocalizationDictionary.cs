using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Localized names and descriptions, one table per language, kept in memory only. The chosen
/// language is remembered in PlayerPrefs "curent_game_language". A missing key gives the caller's
/// default.
/// </summary>
[CreateAssetMenu(menuName = "Localization/Dictionary", fileName = "LocalizationDictionary")]
public class LocalizationDictionary : ScriptableObject
{
    public Languages language = Languages.English;

    private const string languageKey = "curent_game_language";

    private Dictionary<Languages, Dictionary<string, LocalizationItem>> tables = new Dictionary<Languages, Dictionary<string, LocalizationItem>>();

    /// <summary>
    /// Replaces the table of one language with the downloaded one.
    /// </summary>
    public void AddLocalization(Languages language, string json)
    {
        tables[language] = JsonUtility.FromJson<LocalizationData>(json).items.ToDictionary(item => item.key);
    }

    /// <summary>
    /// Selects the remembered language, English when none.
    /// </summary>
    public void LoadLanguage()
    {
        Languages result;
        Enum.TryParse(PlayerPrefs.GetString(languageKey, string.Empty), out result);
        LoadLocalizedText(result);
    }

    public void LoadLocalizedText(Languages language)
    {
        this.language = language;
        PlayerPrefs.SetString(languageKey, language.ToString());
    }

    public string GetLocalizedValueName(string key, string defaultValue)
    {
        LocalizationItem item = Find(key);
        return item != null ? item.name : defaultValue;
    }

    public string GetLocalizedValueDescription(string key, string defaultValue)
    {
        LocalizationItem item = Find(key);
        return item != null ? item.description : defaultValue;
    }

    private LocalizationItem Find(string key)
    {
        Dictionary<string, LocalizationItem> table;
        LocalizationItem item;
        return key != null && tables.TryGetValue(language, out table) && table.TryGetValue(key, out item) ? item : null;
    }
}
