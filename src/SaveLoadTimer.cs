/*
 * Stores and reads DateTime values in PlayerPrefs as JsonDateTime JSON, under the timer name
 * followed by "_timer".
 */
using System;
using UnityEngine;

public class SaveLoadTimer
{
    private string TimerKeyPostfix = "_timer";

    public void SaveTimer(string timerName, DateTime dateTime)
    {
        var jsonDateTime = (JsonDateTime)dateTime;
        var jsonDateTimeString = JsonUtility.ToJson(jsonDateTime);

        PlayerPrefs.SetString(timerName + TimerKeyPostfix, jsonDateTimeString);
    }

    public DateTime LoadTimer(string timerName, TimeSpan timeSpan)
    {
        // With nothing saved it returns now minus timeSpan; e.g. a 10-minute span yields a time 10
        // minutes ago.
        if (PlayerPrefs.GetString(timerName + TimerKeyPostfix, String.Empty) == string.Empty)
        {
            return DateTime.Now - timeSpan;
        }
        JsonDateTime jsonDateTime = JsonUtility.FromJson<JsonDateTime>(PlayerPrefs.GetString(timerName + TimerKeyPostfix, String.Empty));

        return (DateTime)jsonDateTime;
    }
}
