using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop catalog, downloaded from the server at start.
/// </summary>
[CreateAssetMenu(menuName = "Shop/Create Storage", fileName = "ShopItemStorage")]
public class ShopItemStorage : ScriptableObject
{
    public List<ShopItem> items = new List<ShopItem>();

    public void LoadItems(string json)
    {
        items = JsonUtility.FromJson<ShopItemsData>(json).items;
    }
}
