/*
 * Scene object the player restores by filling required item slots, with its state stored under
 * SaveKey in a shared RestorableObjects asset. On Awake it reads the requirements for its key,
 * rebuilds the top and bottom slots from saved JSON or from those requirements, and swaps in the
 * finished prefab if the object was already built. It then waits for the player to exist so the
 * player's quest and plot controllers can listen for the build. Each slot's SlotEvent routes to
 * TryAddItemTop or TryAddItemBottom, which move items up to the required count and save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class RestorableObject : MonoBehaviour
{
    [SerializeField]
    public string SaveKey;
    [SerializeField]
    public ItemsStorage itemsStorage;
    [SerializeField]
    public RestorableObjectsItemsStorage restItemsStorage;
    [SerializeField]
    public RestorableObjects restorableObjects;

    [SerializeField]
    public List<InventorySlot> TopItems;
    [SerializeField]
    public List<InventorySlot> BottomItems;
    [SerializeField]
    public Transform restoreContainer;
    [SerializeField]
    public GameObject donePrefab;

    [SerializeField]
    public List<RestorableItem> TopRestorableList = new List<RestorableItem>();
    [SerializeField]
    public List<RestorableItem> BottomRestorableList = new List<RestorableItem>();


    [SerializeField]
    public bool isBuilded;

    /// <summary>
    /// Fixed slot counts of 6 top and 10 bottom; saved data is read as the first 6 entries being
    /// top slots and the rest bottom.
    /// </summary>
    private const int topItemsSize = 6;
    private const int bottomItemsSize = 10;

    [SerializeField]
    public int tmpTopSize;
    [SerializeField]
    public int tmpBottomSize;

    /// <summary>
    /// Slots with an index below these counts are marked available; the rest are created but
    /// rejected by the add handlers.
    /// </summary>
    [SerializeField]
    public int realTopSize;
    [SerializeField]
    public int realBottomSize;

    /// <summary>
    /// Raised only by CompleteBuild; it has no subscribers until SubToPlayer finds the player.
    /// </summary>
    private event EventHandler OnBuildEvent;

    private void Awake()
    {
        // Order matters: requirements must load before LoadData, which uses them for fresh slots,
        // and both before BuildIfDone, which compares counts with requirements.
        LoadRequiredItems();
        LoadData();
        BuildIfDone();
        StartCoroutine(SubToPlayer());
    }

    private void InitSlots()
    {
        TopItems = new List<InventorySlot>();
        BottomItems = new List<InventorySlot>();
        for (int i = 0; i < topItemsSize; i++)
        {
            TopItems.Add(new InventorySlot());
            TopItems[i].Index = i;
            // Example: with realTopSize 4, top slots 0 to 3 are available and 4 and 5 are not.
            TopItems[i].available = i < realTopSize ? true : false;
            TopItems[i].SlotType = Inventory.AllSlotType;
        }
        for (int i = 0; i < bottomItemsSize; i++)
        {
            BottomItems.Add(new InventorySlot());
            BottomItems[i].Index = i;
            BottomItems[i].available = i < realBottomSize ? true : false;
            BottomItems[i].SlotType = Inventory.AllSlotType;
        }
    }

    private void SaveData()
    {
        // Objects without a key are never saved.
        if (string.IsNullOrEmpty(SaveKey))
        {
            return;
        }
        // The item id is stored beside each slot's JSON and is used on load to reattach the item
        // info from the items storage.
        List<SlotData> allData = new List<SlotData>();
        foreach (var item in TopItems)
        {
            string slotInfo = JsonUtility.ToJson(item);
            int itemId = item.ItemID;
            allData.Add(new SlotData(slotInfo, itemId));
        }
        foreach (var item in BottomItems)
        {
            string slotInfo = JsonUtility.ToJson(item);
            int itemId = item.ItemID;
            allData.Add(new SlotData(slotInfo, itemId));
        }
        RestorableSlotsData slotsData = new RestorableSlotsData();
        slotsData.slotsData = allData.ToArray();
        slotsData.isBuilded = isBuilded;



        restorableObjects.UpdateObjectData(SaveKey, JsonUtility.ToJson(slotsData));
    }

    public void LoadRequiredItems()
    {
        // The key must have a matching entry in the requirements storage, as the result is
        // dereferenced directly on the next lines.
        RestorableObjectItems requiredItems = restItemsStorage.restObjects.FirstOrDefault(reqItems => reqItems.name == SaveKey);
        TopRestorableList = requiredItems.TopRestorableList;
        BottomRestorableList = requiredItems.BottomRestorableList;

    }

    private void LoadData()
    {
        string loadedData = restorableObjects.GetObjectData(SaveKey);

        // An empty string means no save exists; GetObjectData has then also registered the key
        // with empty data.
        if (loadedData != string.Empty)
        {
            RestorableSlotsData allSlotData = JsonUtility.FromJson<RestorableSlotsData>(loadedData);
            InitSlots();
            itemsStorage.LoadData();
            isBuilded = allSlotData.isBuilded;

            for (int i = 0; i < allSlotData.slotsData.Length; i++)
            {
                // Example: a saved list of 16 entries puts entries 0 to 5 into top slots and 6 to
                // 15 into bottom slots 0 to 9.
                if (i < topItemsSize)
                {
                    // The deserialized slot replaces the fresh one, so its availability and counts
                    // come from the save.
                    TopItems[i] = JsonUtility.FromJson<InventorySlot>(allSlotData.slotsData[i].slotInfo);
                    BaseItemInfo foundItem = itemsStorage.Items.FirstOrDefault(item => item.Id == allSlotData.slotsData[i].itemID);
                    if (foundItem != null)
                    {
                        TopItems[i].ItemInfo = foundItem;
                    }

                }
                else
                {
                    BottomItems[i - topItemsSize] = JsonUtility.FromJson<InventorySlot>(allSlotData.slotsData[i].slotInfo);
                    BaseItemInfo foundItem = itemsStorage.Items.FirstOrDefault(item => item.Id == allSlotData.slotsData[i].itemID);
                    if (foundItem != null)
                    {
                        BottomItems[i - topItemsSize].ItemInfo = foundItem;
                    }
                }
            }
        }
        else
        {
            InitSlots();
            itemsStorage.LoadData();
            // Fresh slots take their item types from the requirement lists by position, with
            // counts left at their defaults; each requirement list must be no longer than its slot
            // list, since the indices are shared.
            for (int i = 0; i < TopRestorableList.Count; i++)
            {
                BaseItemInfo foundItem = itemsStorage.Items.FirstOrDefault(item => item.Id == TopRestorableList[i].ItemID);
                if (foundItem != null)
                {
                    TopItems[i].ItemInfo = foundItem;
                }
            }
            for (int i = 0; i < BottomRestorableList.Count; i++)
            {
                BaseItemInfo foundItem = itemsStorage.Items.FirstOrDefault(item => item.Id == BottomRestorableList[i].ItemID);
                if (foundItem != null)
                {
                    BottomItems[i].ItemInfo = foundItem;
                }
            }

        }


        // Handlers are attached only after the slot lists are final, so slots replaced during
        // loading carry no handlers.
        for (int i = 0; i < TopItems.Count; i++)
        {
            TopItems[i].SlotEvent += TryAddItemTop;
        }
        for (int i = 0; i < BottomItems.Count; i++)
        {
            BottomItems[i].SlotEvent += TryAddItemBottom;
        }
    }

    public void TryAddItemTop(object sender, EventArgs args)
    {
        InventorySlot targetSlot = sender as InventorySlot;
        InventorySlot incomeSlot = (args as SlotEventArgs).Slot;

        // Only an available target holding the same item accepts items; otherwise nothing changes
        // and nothing is saved.
        if (targetSlot.ItemID != incomeSlot.ItemID || targetSlot.ItemID == InventorySlot.noItemId || targetSlot.available == false)
        {
            return;
        }


        // Example: requirement 10, target 7, incoming 5 gives 12, which exceeds 10, so the target
        // becomes 10 and the incoming slot keeps 2; with incoming 3 the target reaches 10 and the
        // incoming slot is cleared.
        if (targetSlot.CurrentCount + incomeSlot.CurrentCount <= TopRestorableList[targetSlot.Index].RequiredCount)
        {
            targetSlot.CurrentCount += incomeSlot.CurrentCount;
            incomeSlot.ClearSlot();
        }
        else
        {
            int missingCount = TopRestorableList[targetSlot.Index].RequiredCount - targetSlot.CurrentCount;
            targetSlot.CurrentCount = TopRestorableList[targetSlot.Index].RequiredCount;
            incomeSlot.CurrentCount -= missingCount;
        }

        SaveData();
    }

    /// <summary>
    /// Same rules as TryAddItemTop, checked against the bottom requirement list.
    /// </summary>
    public void TryAddItemBottom(object sender, EventArgs args)
    {
        InventorySlot targetSlot = sender as InventorySlot;
        InventorySlot incomeSlot = (args as SlotEventArgs).Slot;

        if (targetSlot.ItemID != incomeSlot.ItemID || targetSlot.ItemID == InventorySlot.noItemId || targetSlot.available == false)
        {
            return;
        }


        if (targetSlot.CurrentCount + incomeSlot.CurrentCount <= BottomRestorableList[targetSlot.Index].RequiredCount)
        {
            targetSlot.CurrentCount += incomeSlot.CurrentCount;
            incomeSlot.ClearSlot();
        }
        else
        {
            int missingCount = BottomRestorableList[targetSlot.Index].RequiredCount - targetSlot.CurrentCount;
            targetSlot.CurrentCount = BottomRestorableList[targetSlot.Index].RequiredCount;
            incomeSlot.CurrentCount -= missingCount;
        }
        SaveData();
    }

    /// <summary>
    /// Only the slots that have a requirement are checked; an empty requirement list counts as
    /// done.
    /// </summary>
    public bool CheckIsDone()
    {
        bool topIsDone = true;
        for (int i = 0; i < TopRestorableList.Count; i++)
        {
            if (TopItems[i].CurrentCount < TopRestorableList[i].RequiredCount)
            {
                topIsDone = false;
                break;
            }
        }
        bool bottomIsDone = true;
        for (int i = 0; i < BottomRestorableList.Count; i++)
        {
            if (BottomItems[i].CurrentCount < BottomRestorableList[i].RequiredCount)
            {
                bottomIsDone = false;
                break;
            }
        }
        return bottomIsDone && topIsDone;
    }

    /// <summary>
    /// Builds only when every requirement is met: replaces the container's first child with the
    /// done prefab, notifies the listeners with one Restore progress for this key, then saves the
    /// built flag.
    /// </summary>
    public void CompleteBuild()
    {
        if (!CheckIsDone())
        {
            return;
        }
        isBuilded = true;
        Destroy(restoreContainer.GetChild(0).gameObject);
        Instantiate(donePrefab, restoreContainer);
        OnBuildEvent(this, new RestoreObjectQuestEventArgs(1, QuestType.Restore, SaveKey));
        SaveData();

    }

    public void BuildIfDone()
    {
        // Runs on load and redraws the finished state only if the object was saved as built and
        // its counts still meet every requirement.
        if (!CheckIsDone() || !isBuilded)
        {
            return;
        }

        Destroy(restoreContainer.GetChild(0).gameObject);
        Instantiate(donePrefab, restoreContainer);
        SaveData();
    }

    public IEnumerator SubToPlayer()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // Polls once per physics step until an object tagged Player exists, then subscribes its
        // quest and plot controllers to the build event.
        while (player == null)
        {
            yield return new WaitForFixedUpdate();
            player = GameObject.FindGameObjectWithTag("Player");
        }
        OnBuildEvent += player.GetComponent<PlayerQuestsController>().OnEventCall;
        OnBuildEvent += player.GetComponent<PlotController>().OnEventCall;
    }

    /// <summary>
    /// Saves on quit, focus change, pause, disable and destroy, so slot counts persist however the
    /// scene ends.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveData();
    }
    private void OnApplicationFocus(bool focus)
    {
        SaveData();
    }
    private void OnApplicationPause(bool pause)
    {
        SaveData();
    }
    private void OnDisable()
    {
        SaveData();
    }

    private void OnDestroy()
    {
        SaveData();
    }
}
