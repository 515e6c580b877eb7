/*
 * Serializable records for the craft queue: ItemInCraft describes one queue entry, and
 * AllItemsInCraft groups a list of entries with a googleID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemInCraft
{
    public int countToCraft;                                   /// How many items craft (max 10)
    public int timeToCraft;                                    /// How much time spend for craft one item
    public int itemID;                                         /// Craaft target
    public ItemInQueueType type;                               /// Type
    public int coinCost;

    public ItemInCraft(int countToCraft, int timeToCraft, int itemID, ItemInQueueType type, int coinCost)
    {
        this.countToCraft = countToCraft;
        this.timeToCraft = timeToCraft;
        this.itemID = itemID;
        this.type = type;
        this.coinCost = coinCost;
    }

    public void ClearItem()
    {
        countToCraft = 0;
        timeToCraft = 0;
        // An itemID of -1 marks the entry as empty, which the ad reward code checks for. coinCost
        // is left unchanged.
        itemID = -1;
        type = ItemInQueueType.Available;
    }
}

[System.Serializable]
public class AllItemsInCraft
{
    public string googleID;
    public List<ItemInCraft> itemsInCraft;

    /// <summary>
    /// Leaves itemsInCraft null until it is assigned.
    /// </summary>
    public AllItemsInCraft()
    {
     
    }
}
