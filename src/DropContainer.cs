using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The loot of a world object. A visible drop (a box) opens the box panel, where the player takes
/// items out; a hidden one (a gathered resource) pours its loot straight into the inventory. Each
/// time the object is enabled the loot is refilled from lootItems, so a respawned object carries
/// loot again; slotsCount pads the list with empty slots for the box panel's views.
/// </summary>
public class DropContainer : MonoBehaviour
{
    public ItemsStorage itemsStorage;
    public List<LootItem> lootItems = new List<LootItem>();
    public int slotsCount;

    public bool isVisible;

    [HideInInspector] public List<InventorySlot> loot = new List<InventorySlot>();

    private void OnEnable()
    {
        FillLoot();
    }

    /// <summary>
    /// Rebuilds loot from lootItems.
    /// </summary>
    private void FillLoot()
    {
        loot = new List<InventorySlot>();
        foreach (LootItem entry in lootItems)
        {
            BaseItemInfo item = itemsStorage.Items.First(someItem => someItem.Id == entry.itemID);
            InventorySlot slot = NewSlot(loot.Count);
            slot.ItemInfo = item;
            slot.CurrentCount = entry.count;
            EquipmentItemInfo equipment = item as EquipmentItemInfo;
            slot.currentDurability = equipment != null ? equipment.maxDurability : 1f;
            loot.Add(slot);
        }
        while (loot.Count < slotsCount)
        {
            loot.Add(NewSlot(loot.Count));
        }
    }

    /// <summary>
    /// Removes the object from the world once all its loot is taken (deactivated, so a respawning
    /// parent can bring it back). Safe to call again or after the object is gone.
    /// </summary>
    public void CheckForDestroy()
    {
        if (this == null || !gameObject.activeSelf)
            return;

        if (loot.All(slot => slot.IsEmpty))
        {
            gameObject.SetActive(false);
        }
    }

    private static InventorySlot NewSlot(int index)
    {
        InventorySlot slot = new InventorySlot();
        slot.Index = index;
        slot.available = true;
        slot.SlotType = Inventory.AllSlotType;
        return slot;
    }
}
