/*
 * Runs a timed crafting queue one slot at a time and keeps finished results in a fixed set of
 * ready slots. OnEnable restores both lists from PlayerPrefs JSON. Start then launches two
 * coroutines: a polling loop that starts a per-second countdown for the head slot, and a catch-up
 * pass that fetches the server time and the last stored craft time, then advances the queue by the
 * seconds elapsed. Finished items are reported to ShoppingManager and the queue data shifts
 * forward. Queue changes raise OnQueueChanged for displays, and pausing, focus changes and
 * quitting post the player's id to the craft timer endpoint.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine.Networking;


public class CraftQueueController : MonoBehaviour
{
    [HideInInspector] public List<InventorySlot> readyItems;
    [HideInInspector] public List<ItemInCraft> craftQueue;
    public ItemsStorage storage;
    public CraftQueueControllerSO craftQContrSO;
    /// <summary>
    /// Handle of the running countdown; null means none is running, and StartCraftItem sets it back
    /// to null when it finishes so the control loop can start the next item.
    /// </summary>
    public Coroutine craftItemCoroutine;
    public Coroutine generalCraftCoroutine;
    [HideInInspector] public Inventory inventory;
    public PlayerStatsSO playerStatsSO;
    private ShoppingManager shoppingManager;
    /// <summary>
    /// Number of ready-item slots that InitReadyItems creates.
    /// </summary>
    int MaxCount = 5;
    string queueSaveKey = "CraftQueue";
    string readyItemsSaveKey = "ReadyItems";
    /// <summary>
    /// These two handles also serve as completion flags: each fetch coroutine sets its own handle
    /// to null when it ends, and RecalculateQueue waits until both are null.
    /// </summary>
    private Coroutine currnetTimeCor;
    private Coroutine LastTimeCor;
    /// <summary>
    /// Both hold a default DateTime until fetched; their difference is read only after both fetches
    /// have finished.
    /// </summary>
    private DateTime currnetTime = new DateTime();
    private DateTime lastPushTime = new DateTime();
    private string urlString = GameManager.webAddress;

    public event QueueChanged OnQueueChanged;

    /// <summary>
    /// True while at least one slot is Available, which means AddToCraft has somewhere to place a
    /// new item.
    /// </summary>
    public bool canCraft
    {
        get { return craftQueue.Any(item => item.type == ItemInQueueType.Available); }
    }

    /// <summary>
    /// True while some ready slot holds no item; StartCraftItem waits on this before it finishes an
    /// item.
    /// </summary>
    public bool canAddReadyItem
    {
        get { return readyItems.Any(item => item.ItemID == InventorySlot.noItemId); }
    }


    /// <summary>
    /// Registers in the shared asset so displays can reach this controller. Inventory must be on
    /// the same GameObject, and ShoppingManager on the object tagged GameManager.
    /// </summary>
    void Awake()
    {
        craftQContrSO.queueController = this;
        inventory = GetComponent<Inventory>();
        shoppingManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ShoppingManager>();
    }

    /// <summary>
    /// Ready items are loaded before the queue, so both lists exist before Start begins crafting.
    /// </summary>
    void OnEnable()
    {
        playerStatsSO.craftQueueController = this;
        LoadReadyItems();
        InitCraftQueue();

    }

    /// <summary>
    /// The crafting loop and the offline catch-up both start here, after OnEnable has filled
    /// craftQueue.
    /// </summary>
    void Start()
    {
        generalCraftCoroutine = StartCoroutine(CraftControllCoroutine());
        StartCoroutine(RecalculateQueue());

    }

    /// <summary>
    /// Returning from pause reruns the catch-up calculation; entering pause posts the timer record.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            StartCoroutine(RecalculateQueue());
        }
        else
        {
            StartCoroutine(UploadLastTime());
        }
    }

    /// <summary>
    /// Posts on both gaining and losing focus, because the focus value is not checked.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        StartCoroutine(UploadLastTime());
    }

    public void OnApplicationQuit()
    {
        StartCoroutine(UploadLastTime());
    }

    IEnumerator CraftControllCoroutine()
    {
        while (true)
        {
            if (craftItemCoroutine == null)
            {
                // `&&` binds tighter than `||`, so a slot qualifies when it is Busy with an item
                // id other than -1, or InProgress with any id. The slot found only decides whether
                // to start; StartCraftItem always works on slot 0.
                var queuedItem = craftQueue.FirstOrDefault(item =>
                    item.itemID != -1 && item.type == ItemInQueueType.Busy ||
                    item.type == ItemInQueueType.InProgress);
                if (queuedItem != null)
                {
                    craftItemCoroutine = StartCoroutine(StartCraftItem());
                    yield return new WaitForFixedUpdate();
                }
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Missing or empty saved data yields the default five slots, three Available and two
    /// Unavailable. A saved list replaces the queue as stored, keeping its own length and states.
    /// </summary>
    public void InitCraftQueue()
    {
        craftQueue = new List<ItemInCraft>();
        var playerCraftQueue =
            JsonUtility.FromJson<AllItemsInCraft>(PlayerPrefs.GetString(queueSaveKey));
        if (playerCraftQueue == null || playerCraftQueue.itemsInCraft.Count == 0)
        {
            craftQueue.Add(new ItemInCraft(0, 0, -1, ItemInQueueType.Available, 0));
            craftQueue.Add(new ItemInCraft(0, 0, -1, ItemInQueueType.Available, 0));
            craftQueue.Add(new ItemInCraft(0, 0, -1, ItemInQueueType.Available, 0));
            craftQueue.Add(new ItemInCraft(0, 0, -1, ItemInQueueType.Unavailable, 100));
            craftQueue.Add(new ItemInCraft(0, 0, -1, ItemInQueueType.Unavailable, 100));
        }
        else
        {
            craftQueue = playerCraftQueue.itemsInCraft;
        }
    }

    public void InitReadyItems()
    {
        readyItems = new List<InventorySlot>();
        for (var i = 0; i < MaxCount; i++)
        {
            readyItems.Add(new InventorySlot());
            readyItems[i].available = true;
        }
    }

    /// <summary>
    /// Fills the first Available slot and marks it Busy, which the control loop then picks up. Does
    /// nothing when no slot is Available.
    /// </summary>
    public void AddToCraft(int itemID, int TimeToCraft, int countToCraft)
    {
        if (!canCraft)
        {
            return;
        }

        var freeItem = craftQueue.FirstOrDefault(item => item.type == ItemInQueueType.Available);
        freeItem.type = ItemInQueueType.Busy;
        freeItem.itemID = itemID;
        freeItem.countToCraft = countToCraft;
        freeItem.timeToCraft = TimeToCraft;
        OnQueueChangedCall();
    }

    /// <summary>
    /// Counts slot 0 down one second per step and raises OnQueueChanged each tick so timers redraw.
    /// A skip that sets timeToCraft to 0 ends the countdown at the next check. Afterwards it waits
    /// frame by frame for a free ready slot, then finishes the item, shifts the queue and clears
    /// craftItemCoroutine.
    /// </summary>
    IEnumerator StartCraftItem()
    {
        craftQueue[0].type = ItemInQueueType.InProgress;
        while (craftQueue[0].timeToCraft > 0)
        {
            craftQueue[0].timeToCraft--;
            OnQueueChangedCall();
            yield return new WaitForSeconds(1);
        }

        while (!canAddReadyItem)
        {
            yield return null;
        }

        craftQueue[0].type = ItemInQueueType.Available;
        AddToReadyItems();
        MoveQueue();
        OnQueueChangedCall();
        craftItemCoroutine = null;
    }

    /// <summary>
    /// Shifts data between slot objects, not the objects themselves. Example: with slots [A, B, C,
    /// Unavailable, Unavailable], A takes B's data, B takes C's, and C is cleared, while
    /// Unavailable slots are skipped. Because each ItemInCraft keeps its place, anything bound to a
    /// slot object sees the new data.
    /// </summary>
    public void MoveQueue()
    {
        List<ItemInCraft> queue = craftQueue.Where(item => item.type != ItemInQueueType.Unavailable).ToList();
        for (int i = 0; i < queue.Count - 1; i++)
        {
            queue[i].itemID = queue[i + 1].itemID;
            queue[i].timeToCraft = queue[i + 1].timeToCraft;
            queue[i].countToCraft = queue[i + 1].countToCraft;
            queue[i].type = queue[i + 1].type;
        }

        queue[queue.Count - 1].ClearItem();
    }

    /// <summary>
    /// A slot 0 with item id -1 is skipped. Otherwise a slot is built from the storage item with
    /// the queued count. Armor and weapons start at max durability and are reported to
    /// ShoppingManager with false; other items get durability 1 and are reported with true.
    /// </summary>
    public void AddToReadyItems()
    {
        if (craftQueue[0].itemID == -1)
        {
            return;
        }

        InventorySlot newSlot = new InventorySlot();
        newSlot.ItemInfo = storage.Items.FirstOrDefault(item => item.Id == craftQueue[0].itemID);
        newSlot.CurrentCount = craftQueue[0].countToCraft;
        if ((newSlot.ItemType & Inventory.Armor) != 0 || newSlot.ItemType == InventorySlotType.Weapon)
        {
            newSlot.currentDurability = (newSlot.ItemInfo as EquipmentItemInfo).maxDurability;
            shoppingManager.AddCraft(newSlot.ItemName, false, newSlot.CurrentCount);
        }
        else
        {
            newSlot.currentDurability = 1;
            shoppingManager.AddCraft(newSlot.ItemName, true, newSlot.CurrentCount);
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored; otherwise the slot goes to Inventory.ComplexAdd and
    /// listeners are notified.
    /// </summary>
    public void AddReadyItemToInventory(int index)
    {
        if (index < 0 || index >= readyItems.Count)
        {
            return;
        }

        inventory.ComplexAdd(readyItems[index], true);
        OnQueueChangedCall();
    }

    public void OnQueueChangedCall()
    {
        if (OnQueueChanged != null)
        {
            OnQueueChanged();
        }
    }

    /// <summary>
    /// Starts both time fetches and waits until both clear their handles. The absolute gap in whole
    /// seconds is then spent on the head slot in turn. For example, with 90 s away and head times
    /// 60 then 50, the head finishes with 30 s left, the queue shifts, and the new head drops to 20
    /// before the loop stops.
    /// </summary>
    IEnumerator RecalculateQueue()
    {
        currnetTimeCor = StartCoroutine(GetCurrnetTime());
        LastTimeCor = StartCoroutine(DownloadLastTime());

        while (currnetTimeCor != null || LastTimeCor != null)
        {
            yield return null;
        }

        TimeSpan timeAway = currnetTime.Subtract(lastPushTime);
        int timeDifference = (int) Mathf.Abs((float) timeAway.TotalSeconds);
        while (timeDifference > 0 && craftQueue.Any(Item => Item.timeToCraft > 0))
        {
            if (craftQueue[0].timeToCraft > timeDifference)
            {
                craftQueue[0].timeToCraft -= timeDifference;
                break;
            }
            else
            {
                timeDifference -= craftQueue[0].timeToCraft;
                craftQueue[0].timeToCraft = 0;
                craftQueue[0].type = ItemInQueueType.Available;
                // Reloads item storage so AddToReadyItems can find the finished item by id.
                storage.LoadData();
                AddToReadyItems();
                MoveQueue();
                OnQueueChangedCall();
            }
        }
    }

    /// <summary>
    /// Rebuilds MaxCount slots and overwrites each one from its saved JSON entry, so the saved
    /// array needs at least MaxCount entries. Item info is looked up in storage by each entry's
    /// saved id and is set only when found.
    /// </summary>
    public void LoadReadyItems()
    {
        string savedString = PlayerPrefs.GetString(readyItemsSaveKey, string.Empty);
        if (savedString != string.Empty)
        {
            var readyItemsData = JsonUtility.FromJson<AllSlotData>(savedString);
            InitReadyItems();
            storage.LoadData();
            if (readyItemsData.slotsData.Length > 0)
            {
                for (int i = 0; i < readyItems.Count; i++)
                {
                    readyItems[i] = JsonUtility.FromJson<InventorySlot>(readyItemsData.slotsData[i].slotInfo);
                    var foundItem =
                        storage.Items.FirstOrDefault(item => item.Id == readyItemsData.slotsData[i].itemID);
                    if (foundItem != null)
                    {
                        readyItems[i].ItemInfo = foundItem;
                    }
                }
            }
        }
        else
        {
            InitReadyItems();
        }

        // Empty slots get their count and durability zeroed, whichever path created them.
        for (int i = 0; i < readyItems.Count; i++)
        {
            if (readyItems[i].ItemID == InventorySlot.noItemId)
            {
                readyItems[i].currentDurability = 0;
                readyItems[i].CurrentCount = 0;
            }
        }
    }

    /// <summary>
    /// Expects the server reply as "yyyy-MM-dd HH:mm:ss". Clearing currnetTimeCor at the end is
    /// what lets RecalculateQueue continue.
    /// </summary>
    IEnumerator GetCurrnetTime()
    {
        var www = new WWW(urlString + "time");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            currnetTime = DateTime.ParseExact(www.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
        else
        {
            Debug.Log(www.error);
            // As with a failed last-time download, local time stands in for the server time.
            currnetTime = DateTime.Now;
        }

        currnetTimeCor = null;
    }

    /// <summary>
    /// Posts only the player's googleID; errors are logged, and the request is disposed either way.
    /// </summary>
    IEnumerator UploadLastTime()
    {
        string url = urlString + "timer/craft";
        WWWForm form = new WWWForm();
        form.AddField("googleID", playerStatsSO.playerManager.currentPlayerStats.googleID);
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Parses the same time format as GetCurrnetTime. Clearing LastTimeCor at the end releases
    /// RecalculateQueue's wait.
    /// </summary>
    IEnumerator DownloadLastTime()
    {
        string url = urlString + "timer/craft" + "?googleID=" + GetComponent<PlayerManager>().currentPlayerStats.googleID;
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
            Debug.Log(www.downloadHandler.text);
            lastPushTime = DateTime.Now;
        }
        else
        {
            lastPushTime = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss",
                CultureInfo.InvariantCulture);
        }

        LastTimeCor = null;
    }
}
