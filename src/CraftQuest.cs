/*
 * Quest kind that gains progress only from craft events for the same item ID.
 */
using UnityEngine;

[System.Serializable]
public class CraftQuest : Quest
{
    public int itemID;
}
