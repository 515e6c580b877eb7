using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized names and descriptions, one table per language, kept in memory only. The chosen
/// language is remembered in PlayerPrefs "curent_game_language". Lookups never throw: a missing
/// table, key or text gives the caller's default.
/// </summary>
[CreateAssetMenu(menuName = "Localization/Dictionary", fileName = "LocalizationDictionary")]
public class LocalizationDictionary : ScriptableObject
{
    public Languages language = Languages.English;

    private const string languageKey = "curent_game_language";

    private Dictionary<Languages, Dictionary<string, LocalizationItem>> tables;

    private Dictionary<Languages, Dictionary<string, LocalizationItem>> Tables
    {
        get
        {
            if (tables == null)
                tables = new Dictionary<Languages, Dictionary<string, LocalizationItem>>();
            return tables;
        }
    }

    /// <summary>
    /// Replaces the table of one language with the downloaded one; unreadable or empty data is
    /// logged and leaves the old table.
    /// </summary>
    public void AddLocalization(Languages language, string json)
    {
        LocalizationData data;
        try
        {
            data = JsonUtility.FromJson<LocalizationData>(json);
        }
        catch (Exception e)
        {
            Debug.Log("Localization " + language + " is not readable: " + e.Message);
            return;
        }

        if (data == null || data.items == null)
        {
            Debug.Log("Localization " + language + " has no items");
            return;
        }

        Dictionary<string, LocalizationItem> table = new Dictionary<string, LocalizationItem>();
        foreach (LocalizationItem item in data.items)
        {
            if (item != null && !string.IsNullOrEmpty(item.key))
                table[item.key] = item;
        }
        Tables[language] = table;
    }

    /// <summary>
    /// Selects the remembered language (an enum name or its number), English when none or unknown.
    /// </summary>
    public void LoadLanguage()
    {
        string saved = PlayerPrefs.GetString(languageKey, string.Empty);
        Languages result;
        if (!Enum.TryParse(saved, out result) || !Enum.IsDefined(typeof(Languages), result))
            result = Languages.English;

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
        return item != null && item.name != null ? item.name : defaultValue;
    }

    public string GetLocalizedValueDescription(string key, string defaultValue)
    {
        LocalizationItem item = Find(key);
        return item != null && item.description != null ? item.description : defaultValue;
    }

    /// <summary>
    /// Looks in the current language's table, or in English while that table is missing.
    /// </summary>
    private LocalizationItem Find(string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;

        Dictionary<string, LocalizationItem> table;
        if (!Tables.TryGetValue(language, out table) && !Tables.TryGetValue(Languages.English, out table))
            return null;

        LocalizationItem item;
        return table.TryGetValue(key, out item) ? item : null;
    }
}
