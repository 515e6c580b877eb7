/*
 * Quest kind keyed by a technology ID, advanced by build events for that ID or completed once the
 * technology is built.
 */
using UnityEngine;

[System.Serializable]
public class BuildTechnologyQuest : Quest
{
    public int technologyID;
}
