/*
 * Binds the finished-item views under this object to the craft queue's ready slots by index, and a
 * press on a view moves that item into the inventory. Views redraw on enable, on each queue change
 * and after each press. Empty slots have their clickable trigger object switched off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ReadyItemsAfterCraft : MonoBehaviour
{
    public CraftQueueControllerSO craftQueue;
    [HideInInspector]
    public List<BaseInventoryItemView> readyItems;

    private void Awake()
    {
        readyItems = base.GetComponentsInChildren<BaseInventoryItemView>().ToList();

        for(int i = 0; i < readyItems.Count; i++)
        {
            // The queue must hold at least as many ready slots as there are child views, since
            // each view takes the slot at its own index.
            readyItems[i].itemSlot = craftQueue.queueController.readyItems[i];

            EventTrigger trigger = readyItems[i].GetComponentInChildren<EventTrigger>();

            EventTrigger.Entry clickEvent = new EventTrigger.Entry();
            clickEvent.eventID = EventTriggerType.PointerDown;

            // Each pass gets a fresh local; otherwise every lambda would capture the shared loop
            // variable and all listeners would see its final value.
            int copy = i;
            clickEvent.callback.AddListener((data) => { OnPointerDownDelegate(copy); });
            trigger.triggers.Add(clickEvent);
        }

        craftQueue.queueController.OnQueueChanged += OnEnable;
    }

    private void OnDestroy()
    {
        craftQueue.queueController.OnQueueChanged -= OnEnable;
    }
   
    public void OnEnable()
    {
        DisplayAllItems();
    }

    public void DisplayAllItems()
    {
        for (int i = 0; i < readyItems.Count; i++)
        {
            readyItems[i].DisplayItem();

            if (readyItems[i].itemSlot.ItemID == InventorySlot.noItemId)
            {
                readyItems[i].GetComponentInChildren<EventTrigger>(true).gameObject.SetActive(false);
            }
            else
            {
                readyItems[i].GetComponentInChildren<EventTrigger>(true).gameObject.SetActive(true);
            }
        }
    }

    public void OnPointerDownDelegate(int index)
    {
        craftQueue.queueController.AddReadyItemToInventory(index);
        OnEnable();
    }
}
