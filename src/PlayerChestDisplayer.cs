/*
 * Shows one page of the player chest in a grid of item views and lets the player move every item
 * on that page into the inventory. Awake collects the views under the grid once and wires their
 * click, long-click and display events. OnEnable then shows page 0 and selects the first page
 * button. Whenever a view raises its display event, the take-all button is refreshed and any
 * current selection is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerChestDisplayer : MonoBehaviour
{

    public Transform Grid;
    public PlayerChestSO playerChest;
    public SelectedItemController Selector;
    public InventorySO inventorySO;
    public InventoryDisplayer inventoryDisplayer;
    
    public SelectedButtonController buttonController;

    public Button TakeAllButton;

    [HideInInspector]
    public List<BaseInventoryItemView> displayers;
    /// <summary>
    /// Index of the page last shown; take-all reads its slots from this page.
    /// </summary>
    private int currentList;

    private void Awake()
    {
        displayers = Grid.GetComponentsInChildren<BaseInventoryItemView>().ToList();

        for (int i = 0; i < displayers.Count; i++)
        {
            displayers[i].ClickEvent += Selector.Clicked;
            displayers[i].LongClickEvent += Selector.LongClick;
            displayers[i].OnDisplayEvent += SetTakeAllButton;
        }
    }

    public void OnEnable()
    {
        DisplayList(0);
        buttonController.SelectByIndex(0);
    }


    public void DisplayList(int index)
    {
        currentList = index;
        List<InventorySlot> slots = playerChest.playerChest.playerChestLists[index];

        for (int i = 0; i < displayers.Count; i++)
        {
            // Slots are matched to views by index, so the page must hold at least as many slots as
            // the grid has views.
            displayers[i].itemSlot = slots[i];

            displayers[i].DisplayItem();

        }

    }

    /// <summary>
    /// Moves every item of the shown page into the inventory, as far as it has room.
    /// </summary>
    public void OnTakeAllButtonClick()
    {
        List<InventorySlot> slots = playerChest.playerChest.playerChestLists[currentList];
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].ItemID != InventorySlot.noItemId)
                inventorySO.inventory.ComplexAdd(slots[i], false);
        }

        inventoryDisplayer.DisplayInventory();
        DisplayList(currentList);
    }

    public void SetTakeAllButton()
    {
        // The button is enabled when at least one view shows an item; a page where every view is
        // empty disables it.
        TakeAllButton.interactable = !displayers.All(itemView => itemView.itemSlot.ItemID == InventorySlot.noItemId);
    }
    public void SetTakeAllButton(object sender, EventArgs args)
    {
        SetTakeAllButton();
        if (Selector.selectedItem != null)
        {
            Selector.selectedItem.DeselectObject();
            Selector.selectedItem = null;
            Selector.UpdateButtons();
        }


    }

}
