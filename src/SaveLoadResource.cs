/*
 * Stores a timestamp per resource name in PlayerPrefs as JSON. Loading with no saved value returns
 * the current time minus the given span.
 */
using System;
using UnityEngine;

public class SaveLoadResource
{
    public void SaveResourceTimer(string resourceName, DateTime dateTime)
    {
        string json = JsonUtility.ToJson((JsonDateTime)dateTime);
        PlayerPrefs.SetString(resourceName, json);
    }

    public DateTime LoadResourceTimer(string resourceName, TimeSpan timeSpan)
    {
        if (PlayerPrefs.GetString(resourceName, string.Empty) == string.Empty)
            return DateTime.Now - timeSpan;
        DateTime time = (DateTime)JsonUtility.FromJson<JsonDateTime>(PlayerPrefs.GetString(resourceName, string.Empty));
        return time.ToLocalTime();
    }
}
