/*
 * Persists PlayerStats as JSON in PlayerPrefs under one key, taking either a stats object or an
 * already serialized string. On load it rebuilds the stats, or returns new defaults when nothing
 * is stored.
 */
using UnityEngine;

public class SaveLoadPlayer
{
    string playerPrefsKey = "player_save";

    public void SavePlayer(PlayerStats playerStats)
    {
        var json = JsonUtility.ToJson(playerStats);
        PlayerPrefs.SetString(playerPrefsKey, json);
    }

    public void SavePlayer(string loadedPlayer)
    {
        PlayerPrefs.SetString(playerPrefsKey, loadedPlayer);
    }

    /// <summary>
    /// Returns the same JSON as SavePlayer but stores nothing.
    /// </summary>
    public string SendPlayer(PlayerStats playerStats)
    {
        return JsonUtility.ToJson(playerStats);
    }


    public PlayerStats LoadPlayer()
    {
        if (PlayerPrefs.GetString(playerPrefsKey, string.Empty) == string.Empty)
        {
            Debug.Log("No player save!");
            return new PlayerStats();
        }
        return PlayerStats.CreateFromJson(PlayerPrefs.GetString(playerPrefsKey, string.Empty));
    }
}
