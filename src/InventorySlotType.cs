using System;

/// <summary>
/// Kinds of item a slot accepts; flags, so one slot can accept several kinds. Equipment slots are
/// created in ascending value order, Resource and Ammo skipped.
/// </summary>
[Flags]
public enum InventorySlotType
{
    Resource = 1,
    Weapon = 2,
    Ammo = 4,
    Food = 8,
    Head = 16,
    Chest = 32,
    Pants = 64,
    Boots = 128,
    Bag = 256
}
