using System;
using UnityEngine;

/// <summary>
/// Saved form of one slot: the slot's own JSON and the id of its item (-1 when empty), since the
/// slot JSON does not carry the item.
/// </summary>
[Serializable]
public class SlotData
{
    public string slotInfo;
    public int itemID;

    public SlotData(string slotInfo, int itemID)
    {
        this.slotInfo = slotInfo;
        this.itemID = itemID;
    }
}
