/*
 * Shows a box's loot in a fixed grid of item views and lets the player move all of it into the
 * inventory. Awake wires each view to the selection controller, then waits frame by frame until
 * the box has a loot container with slots before binding view i to loot slot i. Take All moves the
 * loot into the inventory, refreshes both grids, and closes the chest once every slot is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChestDisplayer : MonoBehaviour
{
    [HideInInspector]
    public List<BaseInventoryItemView> itemsView;
    public InventorySO inventorySO;
    public InventoryDisplayer inventoryDisplayer;
    public SelectedItemController Selector;
    public Transform gridTransform;
    public Button TakeAllButton;
    public Button CloseButton;
    public BoxSO box;


    private void Awake()
    {
        StartCoroutine(SetSlots());
    }

    public IEnumerator SetSlots()
    {
        itemsView = gridTransform.GetComponentsInChildren<BaseInventoryItemView>().ToList();
        for (int i = 0; i < itemsView.Count; i++)
        {
            itemsView[i].ClickEvent += Selector.Clicked;
            itemsView[i].LongClickEvent += Selector.LongClick;
            itemsView[i].OnDisplayEvent += SetTakeAllButton;
        }
        

        // Waits a frame at a time; until the box has a container with slots, the views stay
        // unbound.
        while (box.dropContainer == null || box.dropContainer.loot.Count == 0)
        {
            yield return null;
        }

        // The loot must have at least as many slots as there are views.
        for (int i = 0; i < itemsView.Count; i++)
        {
            itemsView[i].itemSlot = box.dropContainer.loot[i];
        }

        DisplayItems();

    }

    /// <summary>
    /// Awake's coroutine collects the views before its first yield, so itemsView is already filled
    /// when this runs.
    /// </summary>
    private void OnEnable()
    {
        DisplayItems();
        SetTakeAllButton();
    }
    /// <summary>
    /// Rebinds the views to whatever container the box holds now, and does nothing while it has
    /// none or its loot is empty.
    /// </summary>
    public void DisplayItems()
    {
        if (box.dropContainer == null || box.dropContainer.loot.Count == 0)
        {
            return;
        }

        for (int i = 0; i < itemsView.Count; i++)
        {
            itemsView[i].itemSlot = box.dropContainer.loot[i];
        }

        for (int i = 0; i < itemsView.Count; i++)
        {
            itemsView[i].DisplayItem();
        }
    }

    public void OnTakeAllButtonClick()
    {
        box.dropContainer.isVisible = false;
        inventorySO.inventory.AddItems(box.dropContainer, false);
        box.dropContainer.isVisible = true;

        inventoryDisplayer.DisplayInventory();
        DisplayItems();
        SetTakeAllButton();
        // Once every slot holds noItemId, the close button's handlers are invoked and the
        // container is asked to check whether it should be destroyed.
        if (box.dropContainer.loot.All(item => item.ItemID == InventorySlot.noItemId))
        {
            CloseButton.onClick.Invoke();
            box.dropContainer.CheckForDestroy();
        }
    }
    public void SetTakeAllButton()
    {
        // Take All stays enabled while at least one view holds an item.
        TakeAllButton.interactable = !itemsView.All(itemView => itemView.itemSlot.ItemID == InventorySlot.noItemId);
    }
    /// <summary>
    /// Handler for the views' display event: refreshes Take All and clears any selected item so the
    /// selector buttons update.
    /// </summary>
    public void SetTakeAllButton(object sender, System.EventArgs args)
    {
        SetTakeAllButton();
        if (Selector.selectedItem != null)
        {
            Selector.selectedItem.DeselectObject();
            Selector.selectedItem = null;
            Selector.UpdateButtons();
        }
    }

    /// <summary>
    /// Runs the destroy check only when the box still has a container.
    /// </summary>
    public void OnCloseButton()
    {
        if (box.dropContainer != null)
        {
            box.dropContainer.CheckForDestroy();
        }
    }
}
