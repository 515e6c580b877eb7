/*
 * Quest kind that gains progress only from collect events for the same item ID.
 */
using UnityEngine;

[System.Serializable]
public class CollectQuest : Quest
{
    public int itemID;
}
