using System;
using UnityEngine;

/// <summary>
/// Common data of every item. Abstract, so JsonUtility leaves it out of saved slots and loaders
/// relink the item by id. Subclasses are built by type name from the server's item list.
/// </summary>
[Serializable]
public abstract class BaseItemInfo
{
	public int Id;
	public string Name;
	public int MaxInStack;
	public InventorySlotType InventorySlotType;

	public abstract DisplayItemStatus DisplayItem();

	/// <summary>
	/// Adds the item's stats to the player when apply is true and takes them off when false.
	/// Called for every equipped item; items without stats change nothing.
	/// </summary>
	public virtual void ApplyStats(PlayerStatsSO playerStats, bool apply)
	{
	}

	/// <summary>
	/// Stats as pairs: even entries are localization keys, odd entries are values. Never null.
	/// </summary>
	public virtual string[] GetStats()
	{
		return new string[0];
	}
}
