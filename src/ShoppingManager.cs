using System.Linq;
using UnityEngine;

/// <summary>
/// Hands granted items to the player, on the object tagged GameManager. Crafted items go to the
/// first empty ready slot of the player's craft queue; rewards go to the inventory. What finds no
/// room waits in the cloud storage, which GameManager uploads.
/// </summary>
public class ShoppingManager : MonoBehaviour
{
    public PlayerStatsSO playerStatsSO;
    public CloudStorage cloudStorage;
    public ItemsStorage itemsStorage;

    /// <summary>
    /// Puts a crafted item into the first empty ready slot: a stackable one with durability 1,
    /// equipment at its full durability. With every ready slot taken it goes to the inventory.
    /// </summary>
    public void AddCraft(string itemName, bool stackable, int count)
    {
        CraftQueueController craft = playerStatsSO.craftQueueController;
        InventorySlot readySlot = craft.readyItems.FirstOrDefault(slot => slot.IsEmpty);
        if (readySlot == null)
        {
            AddReward(itemName, stackable, count);
            return;
        }

        BaseItemInfo item = itemsStorage.Items.First(someItem => someItem.Name == itemName);
        readySlot.ItemInfo = item;
        readySlot.CurrentCount = count;
        readySlot.currentDurability = stackable ? 1f : ((EquipmentItemInfo)item).maxDurability;
        craft.OnQueueChangedCall();
    }

    /// <summary>
    /// Adds the item to the player's inventory (stacks first, then empty slots); what does not fit,
    /// or everything while there is no player, is kept in the cloud storage. stackable needs no
    /// handling: the inventory splits by the item's stack size and sets durability by its type.
    /// </summary>
    public void AddReward(string itemName, bool stackable, int count)
    {
        CloudItem cloudItem = new CloudItem(itemName, count);

        PlayerManager playerManager = playerStatsSO.playerManager;
        if (playerManager != null)
        {
            playerManager.playerInventory.ComplexAdd(cloudItem);
        }

        if (cloudItem.count > 0)
        {
            if (playerManager != null)
            {
                cloudStorage.cloudItems.googleID = playerManager.currentPlayerStats.googleID;
            }
            cloudStorage.Add(itemName, cloudItem.count);
        }
    }
}
