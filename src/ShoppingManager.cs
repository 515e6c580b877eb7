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
    [Tooltip("When unset, the GameManager's on this object")]
    public CloudStorage cloudStorage;
    [Tooltip("When unset, the GameManager's on this object")]
    public ItemsStorage itemsStorage;

    private void Awake()
    {
        GameManager gameManager = GetComponent<GameManager>();
        if (gameManager != null)
        {
            if (cloudStorage == null)
                cloudStorage = gameManager.cloudStorage;
            if (itemsStorage == null)
                itemsStorage = gameManager.itemsStorage;
            if (playerStatsSO == null)
                playerStatsSO = gameManager.playerStatsSO;
        }
    }

    /// <summary>
    /// Puts a crafted item into the first empty ready slot: a stackable one with durability 1,
    /// equipment at its full durability. With every ready slot taken it goes to the inventory.
    /// </summary>
    public void AddCraft(string itemName, bool stackable, int count)
    {
        BaseItemInfo item = FindItem(itemName);
        if (item == null || count <= 0)
            return;

        CraftQueueController craft = playerStatsSO != null ? playerStatsSO.craftQueueController : null;
        InventorySlot readySlot = craft != null && craft.readyItems != null
            ? craft.readyItems.FirstOrDefault(slot => slot.IsEmpty)
            : null;

        if (readySlot == null)
        {
            AddReward(itemName, stackable, count);
            return;
        }

        readySlot.ItemInfo = item;
        readySlot.CurrentCount = count;
        EquipmentItemInfo equipment = item as EquipmentItemInfo;
        readySlot.currentDurability = !stackable && equipment != null ? equipment.maxDurability : 1f;
        craft.OnQueueChangedCall();
    }

    /// <summary>
    /// Adds the item to the player's inventory (stacks first, then empty slots); what does not fit,
    /// or everything while there is no player, is kept in the cloud storage. stackable needs no
    /// handling: the inventory splits by the item's stack size and sets durability by its type.
    /// </summary>
    public void AddReward(string itemName, bool stackable, int count)
    {
        if (FindItem(itemName) == null || count <= 0)
            return;

        CloudItem cloudItem = new CloudItem(itemName, count);

        PlayerManager playerManager = playerStatsSO != null ? playerStatsSO.playerManager : null;
        if (playerManager != null && playerManager.playerInventory != null)
        {
            playerManager.playerInventory.ComplexAdd(cloudItem);
        }

        if (cloudItem.count > 0 && cloudStorage != null)
        {
            if (playerManager != null)
            {
                cloudStorage.cloudItems.googleID = playerManager.currentPlayerStats.googleID;
            }
            cloudStorage.Add(itemName, cloudItem.count);
        }
    }

    /// <summary>
    /// Unknown names are logged and dropped, since no inventory could ever take them.
    /// </summary>
    private BaseItemInfo FindItem(string itemName)
    {
        ItemsStorage storage = itemsStorage;
        if (storage == null && playerStatsSO != null && playerStatsSO.craftQueueController != null)
        {
            storage = playerStatsSO.craftQueueController.storage;
        }

        BaseItemInfo item = storage != null ? storage.Items.FirstOrDefault(someItem => someItem.Name == itemName) : null;
        if (item == null)
        {
            Debug.Log("ShoppingManager: unknown item " + itemName);
        }
        return item;
    }
}
