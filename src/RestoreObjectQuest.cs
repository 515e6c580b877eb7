/*
 * Quest kind matched by object name, advanced by restore events or completed once that object's
 * build is done.
 */
using UnityEngine;

[System.Serializable]
public class RestoreObjectQuest : Quest
{
    public string objectToRestore;
}
