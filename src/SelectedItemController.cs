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
        BaseInventoryItemView view = (BaseInventoryItemView)sender;
        if (selectedItem != null)
        {
            selectedItem.DeselectObject();
        }

        if (view == selectedItem || view.itemSlot.IsEmpty)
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
        description.ShowDescriptionInRestObj(sender, e);
    }

    /// <summary>
    /// Delete is possible only while an item is selected.
    /// </summary>
    public void UpdateButtons()
    {
        deleteButton.interactable = selectedItem != null && !selectedItem.itemSlot.IsEmpty;
    }

    /// <summary>
    /// Deletes the selected item. Equipped gear comes off first (stats and model); a bag is kept
    /// while any of the slots it opens holds an item.
    /// </summary>
    public void DeleteSelectedItemConfirmed()
    {
        if (selectedItem == null || selectedItem.itemSlot.IsEmpty)
            return;

        InventorySlot slot = selectedItem.itemSlot;
        Inventory inventory = inventorySO.inventory;
        bool equipped = inventory.EquipmentSlots.Contains(slot);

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
