/*
 * Shared asset holding the live quest controller and its displayer, so other objects can reload
 * quests or refresh the display.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlayerQuestsScriptableObject : ScriptableObject
{
    public PlayerQuestsController playerQuests;

    public QuestsControllerDisplayer displayer;

    public void SetQuests()
    {
        playerQuests.LoadData();
    }

    public void SetDisplayer()
    {
        displayer.SetQuests();
    }
}
