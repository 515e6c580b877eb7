/*
 * Keeps the player's item slots and worn equipment, moves items between them and applies the
 * effects of what is worn. Slots are either built fresh by InitSlots and InitEquipmentSlots or
 * restored from JSON kept in PlayerPrefs. Each slot then gets OperateWithSlots as its SlotEvent
 * handler, and that handler swaps, stacks, merges or equips for inventory, equipment, chest and
 * loot-box slots alike. Equipping applies item stats to playerStats and shows child models named
 * after the item under the model roots chosen by gender, while CheckDefaultModels shows default
 * hair, pants and shirt whenever the matching equipment slot is empty. Adding items fills non-full
 * stacks of the same item before empty open slots, and crafting, attacks and damage use up counts
 * or durability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Purchasing;
using DG.Tweening;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Number of slots that stay open with no bag equipped; SetSize and OnDie count extra slots
    /// from here.
    /// </summary>
    public const int defaultInventorySize = 10;
    /// <summary>
    /// Total slots InitSlots builds, open or closed; bags and ChangeSize only toggle the available
    /// flag within this range.
    /// </summary>
    public int MaxInventorySize = 25;
    /// <summary>
    /// Slots opened by InitSlots, counted from index 0; ChangeSize keeps it in step, SetSize does
    /// not change it.
    /// </summary>
    public int AvailableInventorySize = 10;
    [HideInInspector]
    public List<InventorySlot> inventorySlots;

    public ItemsStorage ItemsStorage;
    public InventorySO inventorySO;
    public BoxSO displayableBox;
    public GameEvent sizeChanged;
    public InterfaceControllerSO ICSO;
    public RestorableObjectSO RestObjSO;
    /// <summary>
    /// Unused coroutine handles kept on the component.
    /// </summary>
    private Coroutine UploadInventoryCoroutine;
    private Coroutine UploadEquipmentCoroutine;

    /// <summary>
    /// Raised by the slot-based ComplexAdd with the added count and item ID, so quests can count
    /// collected items.
    /// </summary>
    public event EventHandler questEvent;

    [HideInInspector]
    public string playerPrefsSaveKey = "Inventory";
    [HideInInspector]
    public string equipmentSaveKey = "Equipment";

    public PlayerStatsSO playerStats;

    public List<Transform> equipmentModelsMan;
    public List<Transform> equipmentModelsWoman;
    [HideInInspector]
    public List<InventorySlot> EquipmentSlots;

    /// <summary>
    /// Either equipmentModelsMan or equipmentModelsWoman, picked from the player's gender flag;
    /// EquipItem and UnequipItem search children of these roots by item name.
    /// </summary>
    List<Transform> equipmentModels;

    Transform defaultPants;
    Transform defaultShirt;
    Transform defaultHair;

    /// <summary>
    /// Number of equipment slots; InitEquipmentSlots gives each one a distinct slot type.
    /// </summary>
    const int EquipmentSize = 7;

    /// <summary>
    /// Static, so any listener hears it whichever Inventory raised it; only the CloudItem overload
    /// of ComplexAdd raises it.
    /// </summary>
    public static event NoSpace OnNoSpace;

    public delegate void NoSpace();
    /// <summary>
    /// Flag union of every item kind; InitSlots gives it to every inventory slot so any item may
    /// sit there.
    /// </summary>
    public static InventorySlotType AllSlotType =
            InventorySlotType.Resource |
            InventorySlotType.Weapon |
            InventorySlotType.Ammo |
            InventorySlotType.Food |
            InventorySlotType.Head |
            InventorySlotType.Chest |
            InventorySlotType.Pants |
            InventorySlotType.Boots |
            InventorySlotType.Bag;

    /// <summary>
    /// Kinds that pile up in stacks; the ByID adders skip setting durability for these.
    /// </summary>
    public static InventorySlotType StackableSlotType =
        InventorySlotType.Resource |
        InventorySlotType.Ammo |
        InventorySlotType.Food;

    /// <summary>
    /// The four worn armor kinds; OnTakeDamage wears down every equipment slot whose type overlaps
    /// this mask.
    /// </summary>
    public static InventorySlotType Armor =
    InventorySlotType.Head |
    InventorySlotType.Chest |
    InventorySlotType.Pants |
    InventorySlotType.Boots;

    /// <summary>
    /// Inventory weapon slot picked by OnBeginCollect for a gathering run; null when none is in
    /// use, and OnEndCollect resets it to null.
    /// </summary>
    public InventorySlot onCollectResource;

    public NotificationEvent notificationEvent;

    /// <summary>
    /// Read-only access that returns null for an out-of-range index instead of throwing.
    /// </summary>
    public InventorySlot this[int index]
    {
        get
        {
            if (index >= 0 && index < inventorySlots.Count)
                return inventorySlots[index];
            else
                return null;
        }
    }

    private void Awake()
    {
        // Registers this component on the shared ScriptableObject so other objects can reach it;
        // OnDestroy undoes it.
        inventorySO.inventory = this;
        // A true gender flag selects the man's models, false the woman's.
        if (playerStats.playerManager.currentPlayerStats.playerGender)
            equipmentModels = equipmentModelsMan;
        else
            equipmentModels = equipmentModelsWoman;

        // First model root that has a "Hair" child, then that child itself; if no root has it, the
        // second Find runs on null and throws.
        defaultHair = equipmentModels.FirstOrDefault(item => item.Find("Hair") != null);
        defaultHair = defaultHair.Find("Hair");

        defaultPants = equipmentModels.FirstOrDefault(item => item.Find("Default_Pants") != null);
        defaultPants = defaultPants.Find("Default_Pants");

        // Only the false-gender models use a default shirt, so defaultShirt stays unset otherwise
        // and CheckDefaultModels checks the same flag before touching it.
        if (!playerStats.playerManager.currentPlayerStats.playerGender)
        {
            defaultShirt = equipmentModels.FirstOrDefault(item => item.Find("Default_Chest") != null);
            defaultShirt = defaultShirt.Find("Default_Chest");
        }
    }

    private void Start()
    {

    }

    public void OnDestroy()
    {
        // Drops the back reference so the ScriptableObject does not keep pointing at a destroyed
        // component.
        inventorySO.inventory = null;
    }

    public void LoadInventoryData()
    {
        // An empty string means nothing was saved, and the else branch builds a fresh inventory.
        string json = PlayerPrefs.GetString(playerPrefsSaveKey, string.Empty);

        if (json != string.Empty)
        {
            AllSlotData allSlotsData = JsonUtility.FromJson<AllSlotData>(json);
            // Fresh slots come first so the list has MaxInventorySize entries; saved slots then
            // replace them one by one, keeping whatever Index and available flag were saved.
            InitSlots();

            // Item definitions must be loaded before the saved item IDs are looked up below.
            ItemsStorage.LoadData();

            if (allSlotsData.slotsData.Length > 0)
            {
                // Reads slotsData[i] for every slot that the save holds; slots past a shorter
                // save stay empty.
                for (int i = 0; i < inventorySlots.Count && i < allSlotsData.slotsData.Length; i++)
                {
                    inventorySlots[i] = JsonUtility.FromJson<InventorySlot>(allSlotsData.slotsData[i].slotInfo);
                    // Item info is reattached by ID from ItemsStorage; if the ID is no longer
                    // known, the slot keeps whatever the slot JSON restored.
                    BaseItemInfo foundItem = ItemsStorage.Items.FirstOrDefault(item => item.Id == allSlotsData.slotsData[i].itemID);

                    if (foundItem != null)
                        inventorySlots[i].ItemInfo = foundItem;
                    else
                        continue;
                }
            }
        }
        else
        {
            InitSlots();
        }

        // Handlers are attached after the replacements above, because saved slots are new objects
        // with no subscribers. Empty slots get count and durability zeroed so stale values from
        // the save do not show.
        for (int i = 0; i < inventorySlots.Count; i++)
        {
            inventorySlots[i].SlotEvent += OperateWithSlots;
            if (inventorySlots[i].ItemID == InventorySlot.noItemId)
            {
                inventorySlots[i].currentDurability = 0;
                inventorySlots[i].CurrentCount = 0;
            }
        }
    }
    /// <summary>
    /// Opens the chest UI and hooks every slot in the chest under the detected resource into
    /// OperateWithSlots.
    /// </summary>
    public void DisplayPlayerChest()
    {
        ICSO.interfaceController.ShowPlayerChest();
        // Expects ResourceDetector on the same object and a PlayerChest on the resource it is
        // looking at; either one missing throws.
        PlayerChest playerChest = GetComponent<ResourceDetector>().currentResource.GetComponent<PlayerChest>();
        for (int i = 0; i < playerChest.playerChestLists.Count; i++)
        {
            for (int j = 0; j < playerChest.playerChestLists[i].Count; j++)
            {
                // CanAddEvent guards against subscribing twice when the same chest is opened
                // again.
                if (playerChest.playerChestLists[i][j].CanAddEvent(OperateWithSlots))
                    playerChest.playerChestLists[i][j].SlotEvent += OperateWithSlots;
            }
        }
    }

    /// <summary>
    /// Puts value items into empty open slots only, never onto a part-filled stack of the same
    /// item, recursing while some remain. Returns false once no empty slot is left; slots filled on
    /// earlier recursion steps keep their items.
    /// </summary>
    public bool TryAddItem(int value, BaseItemInfo item)
    {
        int freeSlotIndex = FindFirstEmptySlot();

        if (freeSlotIndex != -1)
        {
            InventorySlot slotToUpdate = inventorySlots[freeSlotIndex];

            if (slotToUpdate.IsEmpty && item != null)
            {
                slotToUpdate.ItemInfo = item;
            }
            // AddToStack takes value by ref and leaves in it what did not fit, which drives the
            // recursion below.
            slotToUpdate.AddToStack(ref value);
            if (value > 0)
                return TryAddItem(value, item);

            return true;
        }

        return false;
    }

    public void AddItem(InventorySlot slot, BaseItemInfo item)
    {

    }

    public bool CanAddItem(int itemID)
    {
        // True when an open slot is empty, or a slot already holding this item is below
        // MaxInStack; the stack check reads ItemInfo only once the slot is known to hold an item.
        return inventorySlots.Any((InventorySlot slot) => (slot.ItemInfo == null && slot.available) || (slot.ItemID != InventorySlot.noItemId && slot.ItemID == itemID && slot.CurrentCount < slot.ItemInfo.MaxInStack));
    }

    public bool CanFillStack(int id, int amount)
    {
        // True only if a single slot with this ID can take the whole amount, e.g. MaxInStack 20
        // with 15 held fits 5 but not 6.
        return inventorySlots.Any((InventorySlot slot) => slot.ItemID == id && (!(slot.CurrentCount + amount > slot.ItemInfo.MaxInStack)));
    }

    /// <summary>
    /// Moves the whole count into addTo without checking MaxInStack, then empties the source.
    /// </summary>
    public void SimpleAdd(InventorySlot addTo, InventorySlot addFrom)
    {
        addTo.CurrentCount += addFrom.CurrentCount;
        addFrom.ClearSlot();
    }

    /// <summary>
    /// Moves addSlot's items into the inventory one target slot at a time until addSlot is emptied
    /// or no room is left. Each pass prefers a part-filled stack of the same ID and otherwise takes
    /// the first empty open slot. Example with MaxInStack 20: a stack holding 15 and 12 incoming
    /// gives freeSpace 5, so the stack becomes 20 and 7 stay in addSlot; the next pass puts the 7
    /// into an empty slot, for addedCount 12.
    /// </summary>
    public void ComplexAdd(InventorySlot addSlot, bool ShowNotification = true)
    {
        int addedCount = 0;
        int ItemID = addSlot.ItemID;
        // The ID and name are captured first because addSlot is cleared inside the loop.
        string itemName = addSlot.ItemInfo.Name;
        bool noSpace = false;
        while (addSlot.ItemID != InventorySlot.noItemId)
        {
            if (CanAddItem(addSlot.ItemID))
            {
                int sltIndex = FindFirstNotFullSlot(addSlot.ItemID);
                sltIndex = sltIndex == -1 ? FindFirstEmptySlot() : sltIndex;
                // Setting ItemInfo is needed when the chosen slot is empty; on a matching stack it
                // sets the same item again.
                inventorySlots[sltIndex].ItemInfo = addSlot.ItemInfo;
                int freeSpace = inventorySlots[sltIndex].ItemInfo.MaxInStack - inventorySlots[sltIndex].CurrentCount;
                if (freeSpace >= addSlot.CurrentCount)
                {
                    inventorySlots[sltIndex].CurrentCount += addSlot.CurrentCount;
                    // The target takes the incoming durability, replacing what the stack had.
                    inventorySlots[sltIndex].currentDurability = addSlot.currentDurability;
                    addedCount += addSlot.CurrentCount;
                    addSlot.ClearSlot();

                }
                else
                {
                    inventorySlots[sltIndex].CurrentCount = inventorySlots[sltIndex].ItemInfo.MaxInStack;
                    inventorySlots[sltIndex].currentDurability = addSlot.currentDurability;
                    // Only the part that fit is subtracted, so the loop runs again for the rest.
                    addSlot.CurrentCount -= freeSpace;
                    addedCount += freeSpace;
                }
            }
            else
            {
                noSpace = true;
                break;
            }
        }

        // Quest progress and the collect notice both depend on ShowNotification, and they fire
        // only if something was actually added.
        if (ShowNotification)
        {
            if (addedCount != 0)
            {
                questEvent?.Invoke(this, new CollectQuestEventArgs(addedCount, QuestType.Collect, ItemID));
                notificationEvent.Raise(addedCount, itemName, NotificationType.Collecting);
            }

            if (noSpace)
                notificationEvent.Raise(NotificationType.NoSpaceInInventory);
        }
    }

    /// <summary>
    /// Adds a cloud-delivered item, found in ItemsStorage by matching its Name to
    /// cloudItem.imageName, and returns at once if no item has that name. It fills stacks the same
    /// way as the slot overload but sets fresh durability instead of copying it. It decreases
    /// cloudItem.count as it goes, so the caller is left with whatever did not fit.
    /// </summary>
    public void ComplexAdd(CloudItem cloudItem)
    {
        int ItemID;
        BaseItemInfo result = ItemsStorage.Items.FirstOrDefault(someItem => someItem.Name == cloudItem.imageName);
        if (result != null)
            ItemID = result.Id;
        else
            return;

        string itemName = cloudItem.imageName;

        while (ItemID != InventorySlot.noItemId)
        {
            if (CanAddItem(ItemID))
            {
                int sltIndex = FindFirstNotFullSlot(ItemID);
                sltIndex = sltIndex == -1 ? FindFirstEmptySlot() : sltIndex;
                // A temporary slot, used only to read the item's ItemType from its ItemInfo.
                InventorySlot SlotToAdd = new InventorySlot();
                SlotToAdd.available = true;
                SlotToAdd.ItemInfo = ItemsStorage.Items.FirstOrDefault(someItem => someItem.Name == cloudItem.imageName);
                inventorySlots[sltIndex].ItemInfo = SlotToAdd.ItemInfo;
                int freeSpace = inventorySlots[sltIndex].ItemInfo.MaxInStack - inventorySlots[sltIndex].CurrentCount;
                if (freeSpace >= cloudItem.count)
                {
                    inventorySlots[sltIndex].CurrentCount += cloudItem.count;
                    // Armor and weapons start at their maximum durability; any other item gets 1.
                    if (((SlotToAdd.ItemType & Armor) != 0) || (SlotToAdd.ItemType == InventorySlotType.Weapon))
                        inventorySlots[sltIndex].currentDurability = ((EquipmentItemInfo)SlotToAdd.ItemInfo).maxDurability;
                    else
                        inventorySlots[sltIndex].currentDurability = 1f;

                    cloudItem.count = 0;
                    // Setting ItemID to noItemId ends the loop once everything has been placed.
                    ItemID = InventorySlot.noItemId;
                }
                else
                {
                    inventorySlots[sltIndex].CurrentCount = inventorySlots[sltIndex].ItemInfo.MaxInStack;
                    if (((SlotToAdd.ItemType & Armor) != 0) || (SlotToAdd.ItemType == InventorySlotType.Weapon))
                        inventorySlots[sltIndex].currentDurability = ((EquipmentItemInfo)SlotToAdd.ItemInfo).maxDurability;
                    else
                        inventorySlots[sltIndex].currentDurability = 1f;

                    cloudItem.count -= freeSpace;
                }
            }
            else
            {
                // Lack of room is reported through the static OnNoSpace event, not
                // notificationEvent.
                OnNoSpace?.Invoke();
                break;
            }
        }
    }

    public void RemoveItem(BaseItemInfo item)
    {

    }

    public void RemoveItemAt(int slotIndex)
    {
        // Removes the slot object itself, so later slots move down one index while their Index
        // fields stay the same.
        inventorySlots.RemoveAt(slotIndex);
    }

    public int FindFirstEmptySlot()
    {
        // Empty means no ItemInfo; closed slots are skipped, so -1 can come back even when empty
        // closed slots exist.
        return inventorySlots.FindIndex((InventorySlot i) => i.ItemInfo == null && i.available);
    }

    public int FindFirstNotFullSlot(int itemID)
    {
        // Does not check the available flag, so a matching stack in a closed slot can be returned.
        return inventorySlots.FindIndex(i => i.IsFullStack == false && i.ItemID == itemID);
    }

    public BaseItemInfo GetItemById(int itemId)
    {
        return null;
    }

    /// <summary>
    /// Positive: opens the extraSize slots after the ones already available.
    /// Negative: lowers AvailableInventorySize and closes the extraSize slots from the new size up.
    /// </summary>
    public void ChangeSize(int extraSize, bool isPositive)
    {
        if (isPositive) //add extra slot
        {
            // Example: 10 open and extraSize 5 gives a new size of 15, and slots 10 to 14 open.
            AvailableInventorySize = AvailableInventorySize + extraSize;
            for (int i = AvailableInventorySize - extraSize; i < AvailableInventorySize; i++)
            {
                inventorySlots[i].available = true;
            }
        }
        else //decrease extra slot
        {
            AvailableInventorySize = AvailableInventorySize - extraSize;
            // Example: 15 open and extraSize 5 gives a new size of 10, and slots 14 down to 10
            // close.
            for (int i = AvailableInventorySize + extraSize - 1; i >= AvailableInventorySize; i--)
            {
                inventorySlots[i].available = false;
            }
        }
    }

    /// <summary>
    /// Closes every slot past defaultInventorySize, then opens exactly extraSlots of them. With
    /// extraSlots 5, slots 10 to 14 are open and 15 to 24 closed. Items in closed slots are not
    /// moved, and AvailableInventorySize is left unchanged. Values above MaxInventorySize minus
    /// defaultInventorySize index past the list and throw.
    /// </summary>
    public void SetSize(int extraSlots)
    {
        for (int i = defaultInventorySize; i < inventorySlots.Count; i++)
        {
            inventorySlots[i].available = false;
        }

        for (int i = defaultInventorySize; i < (defaultInventorySize + extraSlots); i++)
        {
            inventorySlots[i].available = true;
        }

        sizeChanged.Raise();
    }

    public void ClearAt(int index)
    {
        inventorySlots[index].ClearSlot();
    }

    private void InitSlots()
    {
        // Replaces the list outright, so handlers attached to earlier slot objects are not carried
        // over; callers attach OperateWithSlots again.
        inventorySlots = new List<InventorySlot>();

        for (int i = 0; i < MaxInventorySize; i++)
        {
            inventorySlots.Add(new InventorySlot());

            inventorySlots[i].Index = i;
            inventorySlots[i].SlotType = AllSlotType;
            // Opens only the first AvailableInventorySize slots.
            inventorySlots[i].available = i < AvailableInventorySize ? true : false;
        }
    }

    /// <summary>
    /// Handles every slot event. The sender is the slot that receives and the event args carry the
    /// incoming slot, in any pair of inventory, equipment, chest or box slots. When an equipment
    /// slot is involved, bags go through EquipBag, a Food-typed equipment slot merges the other
    /// slot into it, and anything else is unequipped and equipped and then swapped. Between plain
    /// slots, different IDs swap and equal IDs stack. Every branch ends with CheckDefaultModels so
    /// default clothing matches the equipment afterwards.
    /// </summary>
    public void OperateWithSlots(object sender, EventArgs args)
    {
        InventorySlot receivingSlot = sender as InventorySlot;
        InventorySlot incomingSlot = (args as SlotEventArgs).Slot;

        if (!InventorySlot.IsSlotsValid(receivingSlot, incomingSlot))
            return;

        if (EquipmentSlots.Contains(receivingSlot) || EquipmentSlots.Contains(incomingSlot))
        {
            // If both slots are equipment slots, the receiving one counts as the equipment slot.
            bool receivingSlotEquipment = EquipmentSlots.Contains(receivingSlot);

            InventorySlot equipmentSlot = receivingSlotEquipment ? receivingSlot : incomingSlot;
            InventorySlot anotherSlot = equipmentSlot == receivingSlot ? incomingSlot : receivingSlot;

            if (equipmentSlot.ItemType == InventorySlotType.Bag || anotherSlot.ItemType == InventorySlotType.Bag)
            {
                EquipBag(equipmentSlot, anotherSlot);
                CheckDefaultModels();
                return;
            }

            if (equipmentSlot.SlotType == InventorySlotType.Food)
            {
                InventorySlot.MergeSlots(anotherSlot, equipmentSlot);
                CheckDefaultModels();
                return;
            }

            // Stats and models are switched before the swap, while each slot still holds its
            // original item.
            UnequipItem(equipmentSlot);
            EquipItem(anotherSlot);
            InventorySlot.SwapItems(equipmentSlot, anotherSlot);
            CheckDefaultModels();
            return;
        }

        //no equipment slots used
        if (receivingSlot.ItemID != incomingSlot.ItemID)
            InventorySlot.SwapItems(receivingSlot, incomingSlot);
        else
            InventorySlot.StackItems(incomingSlot, receivingSlot);

        CheckDefaultModels();
    }

    /// <summary>
    /// Hidden drops go straight into the inventory, skipping empty loot slots. Visible ones open
    /// the box UI and hook each loot slot to OperateWithSlots so the player can move items by hand.
    /// </summary>
    public void AddItems(DropContainer drop, bool ShowNotification = true)
    {
        if (drop == null)
            return;

        if (drop.isVisible == false)
        {
            List<InventorySlot> LootList = drop.loot;
            for (int i = 0; i < LootList.Count; i++)
            {
                if (LootList[i].ItemID == InventorySlot.noItemId)
                    continue;

                ComplexAdd(LootList[i], ShowNotification);
            }
        }
        else
        {
            // The box UI reads which container to show from displayableBox.
            displayableBox.dropContainer = drop;

            for (int i = 0; i < drop.loot.Count; i++)
            {
                if (drop.loot[i].CanAddEvent(OperateWithSlots))
                {
                    drop.loot[i].SlotEvent += OperateWithSlots;
                }
            }

            if (ICSO != null)
                ICSO.interfaceController.ShowBox();
        }
    }

    /// <summary>
    /// Hands the object to the RestorableObjectSO so the interface can read it, then opens the
    /// matching view.
    /// </summary>
    public void DisplayResorableObject(RestorableObject restorableObject)
    {
        RestObjSO.restorableObject = restorableObject;
        ICSO.interfaceController.ShowRestorableObject();
    }

    /// <summary>
    /// Debug-style adder: puts the item with this ID into a part-filled stack of the same ID, or
    /// else the first empty open slot, and does nothing when neither exists or the ID is unknown.
    /// </summary>
    public void AddItemToInventoryByID(int id)
    {
        int FreeSlot = FindFirstNotFullSlot(id);
        FreeSlot = FreeSlot == -1 ? FindFirstEmptySlot() : FreeSlot;

        if (FreeSlot != -1)
        {
            BaseItemInfo result = ItemsStorage.Items.FirstOrDefault(item => item.Id == id);
            if (result != null)
            {
                inventorySlots[FreeSlot].ItemInfo = result;
                inventorySlots[FreeSlot].CurrentCount = inventorySlots[FreeSlot].ItemInfo == null ? 1 : result.MaxInStack;

                // Durability is set only for kinds that are neither stackable nor a bag and not 0,
                // and the result is cast to EquipmentItemInfo, so such items are expected to be
                // equipment.
                if (((result.InventorySlotType & StackableSlotType) == 0) && ((result.InventorySlotType & InventorySlotType.Bag) == 0) && (result.InventorySlotType != 0))
                {
                    inventorySlots[FreeSlot].currentDurability = ((EquipmentItemInfo)result).maxDurability;
                }
            }
        }
    }

    /// <summary>
    /// Returns one total per recipe component, in the same order, summing CurrentCount over every
    /// slot with that ID whether open or closed. Example: wood in slots holding 4 and 7 gives 11.
    /// </summary>
    public List<int> GetItemsCount(List<RecipeComponent> components)
    {
        List<int> response = new List<int>();

        for (int i = 0; i < components.Count; i++)
        {
            response.Add(inventorySlots.Where(someItem => someItem.ItemID == components[i].id).Sum(SomeItem => SomeItem.CurrentCount));
        }

        return response;
    }

    /// <summary>
    /// Takes neededCount times number of each component from the smallest stacks first. Example: 3
    /// wood times 2 needs 6; with stacks of 2 and 5, the 2 is cleared leaving 4 needed, then the 5
    /// drops to 1. If the slots hold too little, all of them are cleared and the remainder is
    /// dropped silently.
    /// </summary>
    public void UseItemsForCraft(List<RecipeComponent> components, int number = 1)
    {
        List<int> neededItemsCount = components.Select(com => com.neededCount).ToList();
        for (int i = 0; i < neededItemsCount.Count; i++) neededItemsCount[i] *= number;

        for (int i = 0; i < components.Count; i++)
        {
            List<InventorySlot> matchingSlots = inventorySlots.Where(someItem => someItem.ItemID == components[i].id).OrderBy(it => it.CurrentCount).ToList();

            for (int j = 0; j < matchingSlots.Count; j++)
            {
                if (neededItemsCount[i] <= 0)
                    continue;
                if (matchingSlots[j].CurrentCount <= neededItemsCount[i])
                {
                    neededItemsCount[i] -= matchingSlots[j].CurrentCount;
                    matchingSlots[j].ClearSlot();
                }
                else
                {
                    matchingSlots[j].CurrentCount -= neededItemsCount[i];
                    neededItemsCount[i] = 0;
                }
            }
        }
    }

    public void ApplyOneObject(InventorySlot s1)
    {

    }

    public void ApplyTwoItems(InventorySlot s1, InventorySlot s2)
    {

    }

    /// <summary>
    /// Death wipes all equipment and slots and leaves only the default slots open; the worn items'
    /// stats are removed and their models hidden first. The attack animation is reset to bare hands.
    /// </summary>
    public void OnDie()
    {
        // Unequipping first removes the worn items' stats while the slots still hold them; the
        // list is rebuilt right after.
        EquipmentSlots.ForEach(UnequipItem);
        InitEquipmentSlots();
        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            EquipmentSlots[i].SlotEvent += OperateWithSlots;
            EquipmentSlots[i].ItemInfo = null;
            EquipmentSlots[i].currentDurability = 0;
            EquipmentSlots[i].CurrentCount = 0;
        }

        // InitSlots rebuilds the list using AvailableInventorySize; the loop below then opens only
        // the default slots and attaches handlers to the new slot objects.
        InitSlots();

        for (int i = 0; i < inventorySlots.Count; i++)
        {
            inventorySlots[i].SlotEvent += OperateWithSlots;
            inventorySlots[i].currentDurability = 0;
            inventorySlots[i].CurrentCount = 0;
            inventorySlots[i].ItemInfo = null;
            inventorySlots[i].available = i < defaultInventorySize ? true : false;
        }
        GetComponent<PlayerManager>().currentPlayerStatsSO.SetAttackAnimation(AttackAnimation.Hand);
    }

    /// <summary>
    /// Hand or None needs no tool. Otherwise true if the equipped weapon, or else any weapon lying
    /// in the inventory, has an instrumentType flag overlapping requireType.
    /// </summary>
    public bool CanCollectResource(InstrumentType requireType)
    {
        if (requireType == InstrumentType.Hand || requireType == InstrumentType.None)
            return true;

        InventorySlot weaponEquipmentSlot = EquipmentSlots.FirstOrDefault(item => item.SlotType == InventorySlotType.Weapon && item.ItemID != InventorySlot.noItemId);
        bool result = false;
        if (weaponEquipmentSlot != null)
        {
            result = (((WeaponItemInfo)weaponEquipmentSlot.ItemInfo).instrumentType & requireType) != InstrumentType.None;
            if (result == true) //if can collect with that weapon
                return true;
        }

        List<InventorySlot> weaponSlots = inventorySlots.FindAll(item => item.ItemType == InventorySlotType.Weapon && item.ItemID != InventorySlot.noItemId).ToList();
        bool includeType = false;
        if (weaponSlots != null)
            if (weaponSlots.Count != 0)
            {
                for (int i = 0; i < weaponSlots.Count; i++)
                {
                    includeType = ((((WeaponItemInfo)weaponSlots[i].ItemInfo).instrumentType & requireType) != InstrumentType.None);
                    if (includeType == true)
                        return true;
                }
            }
        return false;
    }

    /// <summary>
    /// Begins a gathering run. If the equipped weapon already fits it returns at once and leaves
    /// onCollectResource null. Otherwise the first fitting inventory weapon is stored in
    /// onCollectResource and merged with the weapon equipment slot, which is then refreshed.
    /// OnEndCollect merges back the other way.
    /// </summary>
    public void OnBeginCollect(InstrumentType requireType)
    {
        if (!CanCollectResource(requireType))
            return;

        // Unlike CanCollectResource, this takes the weapon slot even when it is empty; one exists
        // whenever InitEquipmentSlots produced a Weapon-typed slot.
        InventorySlot weaponEquipmentSlot = EquipmentSlots.FirstOrDefault(item => item.SlotType == InventorySlotType.Weapon);

        if (weaponEquipmentSlot != null && weaponEquipmentSlot.ItemID != InventorySlot.noItemId && (((WeaponItemInfo)weaponEquipmentSlot.ItemInfo).instrumentType & requireType) != InstrumentType.None) //if can collect with that weapon
            return;

        List<InventorySlot> weaponSlots = inventorySlots.Where(item => item.ItemType == InventorySlotType.Weapon && item.ItemID != InventorySlot.noItemId).ToList();
        if (weaponSlots != null)
            if (weaponSlots.Count != 0)
            {
                for (int i = 0; i < weaponSlots.Count; i++)
                    if ((((WeaponItemInfo)weaponSlots[i].ItemInfo).instrumentType & requireType) != InstrumentType.None)
                    {
                        onCollectResource = weaponSlots[i];
                        onCollectResource.MergeSlots(weaponEquipmentSlot);
                        weaponEquipmentSlot.ValuesChanged();
                        return;
                    }
            }
    }

    /// <summary>
    /// Ends a run that OnBeginCollect started, merging the stored slot back with the weapon slot.
    /// Clearing the field afterwards makes a second call return early.
    /// </summary>
    public void OnEndCollect()
    {
        if (onCollectResource == null)
            return;

        InventorySlot weaponEquipmentSlot = EquipmentSlots.FirstOrDefault(item => item.SlotType == InventorySlotType.Weapon);
        weaponEquipmentSlot.MergeSlots(onCollectResource);
        weaponEquipmentSlot.ValuesChanged();
        onCollectResource = null;
    }

    #region Equipment
    /// <summary>
    /// Picks the model roots and default models again, as Awake does, because the gender flag may
    /// have changed since. It then restores equipment from PlayerPrefs, reattaches handlers, and
    /// re-applies models and stats of what is worn.
    /// </summary>
    public void LoadEquipmentData()
    {
        if (playerStats.playerManager.currentPlayerStats.playerGender)
            equipmentModels = equipmentModelsMan;
        else
            equipmentModels = equipmentModelsWoman;

        defaultHair = equipmentModels.FirstOrDefault(item => item.Find("Hair") != null);
        defaultHair = defaultHair.Find("Hair");

        defaultPants = equipmentModels.FirstOrDefault(item => item.Find("Default_Pants") != null);
        defaultPants = defaultPants.Find("Default_Pants");

        if (!playerStats.playerManager.currentPlayerStats.playerGender)
        {
            defaultShirt = equipmentModels.FirstOrDefault(item => item.Find("Default_Chest") != null);
            defaultShirt = defaultShirt.Find("Default_Chest");
        }

        string json = PlayerPrefs.GetString(equipmentSaveKey, string.Empty);

        if (json != string.Empty)
        {
            AllSlotData allSlotsData = JsonUtility.FromJson<AllSlotData>(json);
            InitEquipmentSlots();


            ItemsStorage.LoadData();
            List<InventorySlot> Slots = new List<InventorySlot>();

            // All saved equipment slots are read into a side list first, with item info reattached
            // by ID, so they can be matched to slots by type rather than position.
            for (int i = 0; i < (allSlotsData).slotsData.Length; i++)
            {
                Slots.Add(JsonUtility.FromJson<InventorySlot>(allSlotsData.slotsData[i].slotInfo));

                BaseItemInfo foundItem = ItemsStorage.Items.FirstOrDefault(item => item.Id == allSlotsData.slotsData[i].itemID);

                if (foundItem != null)
                    Slots[i].ItemInfo = foundItem;
                else
                    continue;
            }

            if (allSlotsData.slotsData.Length > 0)
            {
                for (int i = 0; i < EquipmentSlots.Count; i++)
                {
                    // First throws if the save has no slot of this slot type, so every type made
                    // by InitEquipmentSlots must be in the save.
                    EquipmentSlots[i] = Slots.First(item => item.SlotType == EquipmentSlots[i].SlotType);
                }
            }
        }
        else
        {
            Debug.Log("Creating empty Equipment with zero slots");
            InitEquipmentSlots();
        }

        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            EquipmentSlots[i].SlotEvent += OperateWithSlots;
            if (EquipmentSlots[i].ItemID == InventorySlot.noItemId)
            {
                EquipmentSlots[i].currentDurability = 0;
                EquipmentSlots[i].CurrentCount = 0;
            }
        }

        // EquipmentChanged calls EquipItem for every filled slot, so stats are applied here as
        // well as models shown.
        CheckDefaultModels();
        EquipmentChanged();
    }

    /// <summary>
    /// Applies the stats of every filled equipment slot.
    /// </summary>
    private void ApplyAllItemsStats()
    {
        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            if (EquipmentSlots[i].ItemID == InventorySlot.noItemId)
                continue;
            EquipmentSlots[i].ItemInfo.ApplyStats(playerStats, true);
        }
    }

    /// <summary>
    /// Switches bags and resizes the inventory to the new bag's additionalSlots, counting an empty
    /// slot as 0. A bigger or equal bag is always accepted. A smaller one is refused while any item
    /// sits in a slot that would close, or while the incoming bag itself lies in such a slot.
    /// Example: going from 8 extra to 3, slots with Index 13 and above must be empty and the
    /// incoming slot's Index must be below 13.
    /// </summary>
    private void EquipBag(InventorySlot currentBagSlot, InventorySlot incomingSlot)
    {
        int currentExtraSlots = 0;
        int expectedExtraSlots = 0;

        if (currentBagSlot.ItemType == InventorySlotType.Bag && currentBagSlot.ItemID != InventorySlot.noItemId)
            currentExtraSlots = ((BagItemInfo)currentBagSlot.ItemInfo).additionalSlots;

        if (incomingSlot.ItemType == InventorySlotType.Bag && incomingSlot.ItemID != InventorySlot.noItemId)
            expectedExtraSlots = ((BagItemInfo)incomingSlot.ItemInfo).additionalSlots;

        if (currentExtraSlots <= expectedExtraSlots)
        {
            UnequipItem(currentBagSlot);
            EquipItem(incomingSlot);
            // SetSize runs before the swap; it changes only the available flags, so the items
            // being swapped are unaffected.
            SetSize(expectedExtraSlots);
            InventorySlot.SwapItems(currentBagSlot, incomingSlot);
        }
        else
        {
            if (inventorySlots.Where(item => item.Index >= defaultInventorySize + expectedExtraSlots && item.ItemID != InventorySlot.noItemId).ToList().Count > 0)
                return;

            if (incomingSlot.Index >= defaultInventorySize + expectedExtraSlots)
                return;

            Debug.Log("you want do some shit");
            UnequipItem(currentBagSlot);
            EquipItem(incomingSlot);
            SetSize(expectedExtraSlots);
            InventorySlot.SwapItems(currentBagSlot, incomingSlot);
        }

        // Reached only when the bag was changed; the early returns skip it.
        sizeChanged.Raise();
    }

    /// <summary>
    /// Builds EquipmentSize fresh slots, all open. It then gives each slot one InventorySlotType
    /// value from Enum.GetValues, in ascending numeric order, leaving out Resource and Ammo. More
    /// than seven remaining values would index past the list and throw.
    /// </summary>
    private void InitEquipmentSlots()
    {
        EquipmentSlots = new List<InventorySlot>();
        for (int i = 0; i < EquipmentSize; i++)
        {
            EquipmentSlots.Add(new InventorySlot());
            EquipmentSlots[i].Index = i;
            EquipmentSlots[i].available = true;
        }
        int j = 0;
        foreach (InventorySlotType slotType in Enum.GetValues(typeof(InventorySlotType)))
        {
            if (slotType == InventorySlotType.Resource || slotType == InventorySlotType.Ammo)
                continue;
            EquipmentSlots[j].SlotType = slotType;
            j++;
        }
    }

    /// <summary>
    /// Applies the item's stats and shows every child named like the item under each model root; an
    /// empty slot does nothing.
    /// </summary>
    public void EquipItem(InventorySlot incomingSlot)
    {
        if (incomingSlot.ItemID == InventorySlot.noItemId)
            return;

        incomingSlot.ItemInfo.ApplyStats(playerStats, true);


        for (int i = 0; i < equipmentModels.Count; i++)
        {
            Transform result = equipmentModels[i].Find(incomingSlot.ItemName);
            if (result != null)
            {
                result.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows default pants or hair when the Pants or Head equipment slot is empty and hides them
    /// otherwise, and does the same for the default shirt only on false-gender models. First throws
    /// if any of those slot types is missing from EquipmentSlots.
    /// </summary>
    public void CheckDefaultModels()
    {
        if (EquipmentSlots.First(it => it.SlotType == InventorySlotType.Pants).ItemID == InventorySlot.noItemId)
        {
            defaultPants.gameObject.SetActive(true);
        }
        else
        {
            defaultPants.gameObject.SetActive(false);
        }

        if (EquipmentSlots.First(it => it.SlotType == InventorySlotType.Head).ItemID == InventorySlot.noItemId)
        {
            defaultHair.gameObject.SetActive(true);
        }
        else
        {
            defaultHair.gameObject.SetActive(false);
        }

        if (!playerStats.playerManager.currentPlayerStats.playerGender)
        {
            if (EquipmentSlots.First(it => it.SlotType == InventorySlotType.Chest).ItemID == InventorySlot.noItemId)
            {
                defaultShirt.gameObject.SetActive(true);
            }
            else
            {
                defaultShirt.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Removes stats and hides every child model whose name matches the item name, as EquipItem
    /// shows them.
    /// </summary>
    public void UnequipItem(InventorySlot incomingSlot)
    {
        // An empty slot has no stats or models to remove.
        if (incomingSlot.ItemID == InventorySlot.noItemId)
            return;

        incomingSlot.ItemInfo.ApplyStats(playerStats, false);

        for (int i = 0; i < equipmentModels.Count; i++)
        {
            Transform result = equipmentModels[i].Find(incomingSlot.ItemName);
            if (result != null)
            {
                result.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Equips an item by ID straight into the slot whose type exactly equals the item's type. An
    /// unknown ID maps to Resource, which has no equipment slot, so nothing happens. Stats are
    /// applied, but models are shown only when EquipmentChanged runs.
    /// </summary>
    public void AddItemToEquipmentByID(int id)
    {
        BaseItemInfo result = ItemsStorage.Items.FirstOrDefault(item => item.Id == id);
        int freeSltIndex = ActualSlotIndex(result == null ? InventorySlotType.Resource : result.InventorySlotType);

        if (result != null && freeSltIndex != -1)
        {

            EquipmentSlots[freeSltIndex].ItemInfo = result;

            // Stackable items come in at a full stack.
            EquipmentSlots[freeSltIndex].CurrentCount = EquipmentSlots[freeSltIndex].ItemInfo == null ? 1 : result.MaxInStack;

            if (((result.InventorySlotType & StackableSlotType) == 0) && ((result.InventorySlotType & InventorySlotType.Bag) == 0) && (result.InventorySlotType != 0))
            {
                Debug.Log(result.InventorySlotType);
                EquipmentSlots[freeSltIndex].currentDurability = ((EquipmentItemInfo)result).maxDurability;
            }

            EquipmentSlots[freeSltIndex].ItemInfo.ApplyStats(playerStats, true);
        }
    }

    public int ActualSlotIndex(InventorySlotType slotType)
    {
        // Matches by exact equality, so a combined flag value finds no slot and returns -1.
        InventorySlot result = EquipmentSlots.FirstOrDefault(item => item.SlotType == slotType);
        if (result != null)
        {
            return EquipmentSlots.IndexOf(result);
        }
        return -1;
    }

    public void EquipmentChanged()
    {
        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            if (EquipmentSlots[i].ItemID == InventorySlot.noItemId)
                continue;
            EquipItem(EquipmentSlots[i]);
        }
    }

    #endregion

    /// <summary>
    /// Always allows an attack.
    /// </summary>
    public bool CanAttack()
    {
        return true;
    }

    /// <summary>
    /// Each attack reduces the equipped weapon's durability by its durabilityDecrement. At 0 or
    /// below the weapon is unequipped, reported as broken and cleared, and default models are
    /// restored. ValuesChanged runs either way so views refresh.
    /// </summary>
    public void OnAttack()
    {
        InventorySlot weaponSlot = EquipmentSlots.FirstOrDefault(item => item.ItemType == InventorySlotType.Weapon && item.ItemID != InventorySlot.noItemId);
        if (weaponSlot != null)
        {
            weaponSlot.currentDurability -= ((WeaponItemInfo)weaponSlot.ItemInfo).durabilityDecrement;

            if (weaponSlot.currentDurability <= 0)
            {
                UnequipItem(weaponSlot);
                // The name is used before ClearSlot empties the slot.
                notificationEvent.Raise(weaponSlot.ItemName, NotificationType.WeaponBroke);
                weaponSlot.ClearSlot();
                CheckDefaultModels();
            }

            weaponSlot.ValuesChanged();
        }
    }

    /// <summary>
    /// Each hit wears down every filled armor slot by that armor's durabilityDecrement. Any piece
    /// reaching 0 or below is removed as a broken weapon is, with the ArmorBroke notice.
    /// </summary>
    public void OnTakeDamage()
    {
        List<InventorySlot> armorSlots = EquipmentSlots.Where(item => (item.SlotType & Armor) != 0 && item.ItemID != InventorySlot.noItemId).ToList();

        for (int i = 0; i < armorSlots.Count; i++)
        {
            armorSlots[i].currentDurability -= ((ArmorItemInfo)armorSlots[i].ItemInfo).durabilityDecrement;

            if (armorSlots[i].currentDurability <= 0)
            {
                UnequipItem(armorSlots[i]);
                notificationEvent.Raise(armorSlots[i].ItemName, NotificationType.ArmorBroke);
                armorSlots[i].ClearSlot();
                CheckDefaultModels();
            }

            armorSlots[i].ValuesChanged();
        }
    }
}
