using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop catalog, downloaded from the server at start.
/// </summary>
[CreateAssetMenu(menuName = "Shop/Create Storage", fileName = "ShopItemStorage")]
public class ShopItemStorage : ScriptableObject
{
    public List<ShopItem> items = new List<ShopItem>();

    /// <summary>
    /// Replaces the catalog; unreadable data is logged and leaves the catalog as it was.
    /// </summary>
    public void LoadItems(string json)
    {
        ShopItemsData data;
        try
        {
            data = JsonUtility.FromJson<ShopItemsData>(json);
        }
        catch (Exception e)
        {
            Debug.Log("Shop catalog is not readable: " + e.Message);
            return;
        }

        items = data != null && data.items != null ? data.items : new List<ShopItem>();
    }
}
