using System;
using UnityEngine;

/// <summary>
/// One entry of a drop's loot list: count of the item with this id.
/// </summary>
[Serializable]
public class LootItem
{
    public int itemID;
    public int count = 1;
}
