using System;
using UnityEngine;

/// <summary>
/// One product of the shop: what it grants (gold, tech coins, or count of the item named itemName)
/// and its displayed price.
/// </summary>
[Serializable]
public class ShopItem
{
    public string productId;
    public string title;
    public int goldCoin;
    public int techCoin;
    public string itemName;
    public int count;
    public string price;
}
