using System;
using UnityEngine;

/// <summary>
/// One product of the shop: what it grants (gold, tech coins, or count of the item named itemName).
/// </summary>
[Serializable]
public class ShopItem
{
    public string productId;
    public int goldCoin;
    public int techCoin;
    public string itemName;
    public int count;
}
