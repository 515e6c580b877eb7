/*
 * Data shapes for restorable slots: saved slot data extended with a built flag and a save key, and
 * serializable lists of item IDs with required counts.
 */
using System;
using System.Collections.Generic;
public class RestorableSlotsData : AllSlotData
{
    public bool isBuilded = false;
    public string SaveKey;
}
[System.Serializable]
public class RestorableItem
{
    public int ItemID;
    public int RequiredCount;
}
[System.Serializable]
public class RestorableItemsList
{
    public List<RestorableItem> items;
}
