using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The downloaded shop catalog: {"items":[{"productId":"gold_100","title":"...","goldCoin":100,...}]}.
/// </summary>
[Serializable]
public class ShopItemsData
{
    public List<ShopItem> items = new List<ShopItem>();
}
