using System;
using UnityEngine;

/// <summary>
/// An item that wears out; a slot holding it shows a durability bar.
/// </summary>
[Serializable]
public class EquipmentItemInfo : BaseItemInfo
{
	public float maxDurability;

	public override DisplayItemStatus DisplayItem()
	{
		return DisplayItemStatus.SliderOnly;
	}

	public override string[] GetStats()
	{
		return new string[] { "_craft_durability", maxDurability.ToString() };
	}
}
