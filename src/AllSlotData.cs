using System;
using UnityEngine;

/// <summary>
/// Saved form of a whole slot list (inventory, equipment, chest, ready items) with its owner.
/// </summary>
[Serializable]
public class AllSlotData
{
    public SlotData[] slotsData = new SlotData[0];
    public string googleID;
}
