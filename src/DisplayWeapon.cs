/*
 * Shows one equipment slot of the inventory, the one whose slot type equals DisplayType. It shows
 * the item sprite plus a count, a durability bar, nothing extra, or a default icon when the slot
 * is empty. The view redraws whenever the item view or the slot raises its change event. For the
 * food slot, UseHeal applies the item's stats to the player and consumes one unit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DisplayWeapon : MonoBehaviour
{
    public InventorySO inventorySO;
    public SpriteAtlasContainer Sprites;
    public EquipmnetItemView item;
    public InventorySlotType DisplayType;
    public Image mainImage;
    public Image DefaultIcon;
    public Image durability;
    public Text countText;
    public DamageTextEmmiter textEmmiter;
    InventorySlot slotToDisplay;

    // Start is called before the first frame update
    void Start()
    {
        this.item.OnDisplayEvent += OnDisplayCall;
        // First throws if no equipment slot has this DisplayType, so each DisplayType placed in a
        // scene needs a matching slot.
        slotToDisplay = inventorySO.inventory.EquipmentSlots.First(item => item.SlotType == DisplayType);
        slotToDisplay.OnSomeValuesChanged += OnDisplayCall;
        if (textEmmiter != null)
        {
            healEvent += textEmmiter.OnPlayerHealed;
        }
        Display();
    }
    public void Display()
    {
        mainImage.gameObject.SetActive(true);
        mainImage.sprite = Sprites.GetSpriteByName(slotToDisplay.ItemName);
        // The slot decides which widgets to show. Each case switches every widget explicitly so
        // that leftovers from the previous item's mode are cleared.
        switch (slotToDisplay.DisplayItem())
        {
            case DisplayItemStatus.CountOnly:
                {
                    DefaultIcon.gameObject.SetActive(false);
                    durability.gameObject.SetActive(false);
                    countText.gameObject.SetActive(true);
                    countText.text = slotToDisplay.CurrentCount.ToString();
                    break;
                }
            case DisplayItemStatus.SliderOnly:
                {
                    DefaultIcon.gameObject.SetActive(false);
                    countText.gameObject.SetActive(false);
                    durability.gameObject.SetActive(true);
                    // The bar fills in proportion to the remaining durability. For example, 30 out
                    // of 60 gives a half-filled bar.
                    durability.fillAmount = slotToDisplay.currentDurability / (slotToDisplay.ItemInfo as EquipmentItemInfo).maxDurability;
                    break;
                }
            case DisplayItemStatus.Nothing:
                {
                    DefaultIcon.gameObject.SetActive(false);
                    durability.gameObject.SetActive(false);
                    countText.gameObject.SetActive(false);
                    break;
                }
            case DisplayItemStatus.NoItem:
                {
                    DefaultIcon.gameObject.SetActive(true);
                    mainImage.gameObject.SetActive(false);
                    countText.gameObject.SetActive(false);
                    durability.gameObject.SetActive(false);
                    // The fill is reset so that the next durability item does not briefly show a
                    // stale value.
                    durability.fillAmount = 1f;
                    break;
                }
        }

    }
    public void OnDisplayCall(object sender, EventArgs args)
    {
        Display();
    }
    public void UseHeal()
    {
        // Healing works only from the food slot and only when it holds an item.
        if (DisplayType != InventorySlotType.Food || slotToDisplay.ItemID == InventorySlot.noItemId)
        {
            return;
        }
        FoodItemInfo foodInfo = slotToDisplay.ItemInfo as FoodItemInfo;
        foodInfo.AddStats(inventorySO.inventory.playerStats);
        slotToDisplay.CurrentCount--;
        // The slot is cleared when the count reaches zero, so the next Display takes the NoItem
        // branch.
        if (slotToDisplay.CurrentCount <= 0)
        {
            slotToDisplay.ClearSlot();
        }
        Display();
    }
    event EventHandler healEvent;
}
