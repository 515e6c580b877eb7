using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one item selection shared by the inventory, equipment, box and chest views: a click selects
/// or deselects an item view, a long press shows its description, and the delete button (through
/// the pop-up's confirmation) deletes the selected item.
/// </summary>
public class SelectedItemController : MonoBehaviour
{
    public BaseInventoryItemView selectedItem;
    public Button deleteButton;
    public InventorySO inventorySO;
    public ShowDescriptionOfItem description;

    private void OnEnable()
    {
        UpdateButtons();
    }

    /// <summary>
    /// A click on the selected view deselects it; a click on another view with an item selects
    /// that one instead.
    /// </summary>
    public void Clicked(object sender, EventArgs e)
    {
        BaseInventoryItemView view = sender as BaseInventoryItemView;
        if (view == null)
            return;

        if (selectedItem != null)
        {
            selectedItem.DeselectObject();
        }

        if (view == selectedItem || view.itemSlot == null || view.itemSlot.IsEmpty)
        {
            selectedItem = null;
        }
        else
        {
            selectedItem = view;
            view.SelectItem();
        }

        UpdateButtons();
    }

    /// <summary>
    /// Shows the item's description while the view is pressed and hides it on release.
    /// </summary>
    public void LongClick(object sender, EventArgs e)
    {
        BaseInventoryItemView view = sender as BaseInventoryItemView;
        LongClickEventArgs args = e as LongClickEventArgs;
        if (view == null || args == null || description == null)
            return;

        if (args.pressed && view.itemSlot != null && !view.itemSlot.IsEmpty)
        {
            description.ShowItemDescription(view.itemSlot.ItemID, view.transform.position);
        }
        else
        {
            description.HideDescription();
        }
    }

    /// <summary>
    /// Delete is possible only while an item is selected.
    /// </summary>
    public void UpdateButtons()
    {
        if (deleteButton != null)
        {
            deleteButton.interactable = selectedItem != null && selectedItem.itemSlot != null && !selectedItem.itemSlot.IsEmpty;
        }
    }

    /// <summary>
    /// Deletes the selected item. Equipped gear comes off first (stats and model); a bag is kept
    /// while any of the slots it opens holds an item.
    /// </summary>
    public void DeleteSelectedItemConfirmed()
    {
        if (selectedItem == null || selectedItem.itemSlot == null || selectedItem.itemSlot.IsEmpty)
            return;

        InventorySlot slot = selectedItem.itemSlot;
        Inventory inventory = inventorySO != null ? inventorySO.inventory : null;
        bool equipped = inventory != null && inventory.EquipmentSlots != null && inventory.EquipmentSlots.Contains(slot);

        if (equipped)
        {
            if (slot.ItemType == InventorySlotType.Bag)
            {
                if (inventory.inventorySlots.Any(someSlot => someSlot.Index >= Inventory.defaultInventorySize && !someSlot.IsEmpty))
                    return;
                inventory.UnequipItem(slot);
                inventory.SetSize(0);
            }
            else
            {
                inventory.UnequipItem(slot);
            }
        }

        slot.ClearSlot();

        if (equipped)
        {
            inventory.CheckDefaultModels();
        }
        slot.ValuesChanged();

        BaseInventoryItemView view = selectedItem;
        view.DeselectObject();
        selectedItem = null;
        view.DisplayItem();
        UpdateButtons();
    }
}
