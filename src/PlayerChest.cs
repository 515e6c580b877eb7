/*
 * Holds seven pages of 25 inventory slots, restores them from PlayerPrefs at Start and writes them
 * back on pause, disable, quit and destroy. Awake registers the chest on a shared asset so other
 * objects can reach it. Loading first builds empty slots, then replaces each one with its saved
 * JSON and reattaches the item from storage by its saved item ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerChest : MonoBehaviour
{
    public ItemsStorage storage;
    public List<List<InventorySlot>> playerChestLists;
    public PlayerChestSO SO;
    
    private const int ListSize = 25;
    private const int MaxListsCount = 7;
    private const int AvailableListsCount = 3;
    private const string saveKey = "PlayerChest";

    private void Awake()
    {
        SO.playerChest = this;
    }

    private void Start()
    {
        InitLists();
    }

    private void InitLists()
    {
        string json = PlayerPrefs.GetString(saveKey, string.Empty);
        AllSlotData data = JsonUtility.FromJson<AllSlotData>(json);
        // The empty-string check short-circuits, so data.slotsData is not read when nothing was
        // saved.
        if (json == string.Empty || data.slotsData.Length == 0)
        {
            InitSlots();
        }
        else
        {
            storage.LoadData();
            InitSlots();
            // count walks the flat save in page order, so slot i of page j is entry j*25+i. For
            // example, slot 3 of page 2 is entry 53.
            int count = 0;
            for (int j = 0; j < MaxListsCount; j++)
            {
                for (int i = 0; i < ListSize; i++)
                {
                    playerChestLists[j][i] = JsonUtility.FromJson<InventorySlot>(data.slotsData[count].slotInfo);
                    // The item reference is not part of the slot JSON, so it is looked up by ID.
                    // FirstOrDefault gives the default value when no stored item matches.
                    playerChestLists[j][i].ItemInfo = storage.Items.FirstOrDefault(item => item.Id == data.slotsData[count].itemID);
                    count++;
                }
            }
        }
    }

    private void InitSlots()
    {
        playerChestLists = new List<List<InventorySlot>>();
        for (int j = 0; j < MaxListsCount; j++)
        {
            playerChestLists.Add(new List<InventorySlot>());
        }
        int index = 0;
        for (int j = 0; j < MaxListsCount; j++)
        {
            for (int i = 0; i < ListSize; i++)
            {
                playerChestLists[j].Add(new InventorySlot());
                playerChestLists[j][i].Index = index;
                playerChestLists[j][i].SlotType = Inventory.AllSlotType;
                // Only the first three pages, slots 0 to 74, start available, and the remaining
                // four pages start locked.
                playerChestLists[j][i].available = j < AvailableListsCount;
                index++;
            }
        }
    }

    public void OnDestroy()
    {
        Save();
    }

    private void OnApplicationPause(bool pause)
    {   
        Save();
    }

    public void OnDisable()
    {
        Save();
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    public void Save()
    {
        List<SlotData> data = new List<SlotData>();
        // Saving walks pages and slots in the same order that loading reads them, so each entry's
        // position matches its slot.
        for (int j = 0; j < playerChestLists.Count; j++)
        {
            for (int i = 0; i < playerChestLists[j].Count; i++)
            {
                var slot = playerChestLists[j][i];
                data.Add(new SlotData(JsonUtility.ToJson(slot), slot.ItemID));
            }
        }
        var playerData = new AllSlotData();
        playerData.slotsData = data.ToArray();
        PlayerPrefs.SetString(saveKey, JsonUtility.ToJson(playerData));
    }
}
