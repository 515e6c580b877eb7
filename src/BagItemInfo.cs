using System;
using UnityEngine;

/// <summary>
/// A bag opens additionalSlots backpack slots while equipped (at most 15); the inventory resizes
/// itself when the bag slot changes, so the bag applies no stats.
/// </summary>
[Serializable]
public class BagItemInfo : BaseItemInfo
{
	public int additionalSlots;

	public override DisplayItemStatus DisplayItem()
	{
		return DisplayItemStatus.Nothing;
	}

	public override string[] GetStats()
	{
		return new string[] { "_craft_slots", additionalSlots.ToString() };
	}
}
