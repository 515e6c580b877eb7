/*
 * Switches the collect button's icon and highlight in response to events from the inventory's
 * ResourceDetector. The event argument chooses the tool sprite and decides whether the active
 * overlay is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectButtonController : MonoBehaviour
{
    public Image icon;
    public Image activeImage;
    public InventorySO inventorySO;
    public Sprite handSprite;
    public Sprite axeSprite;
    public Sprite hoeSprite;
    public Sprite pickaxeSprite;

    private void Awake() {
        // The handler is attached in Awake, so the inventory and its ResourceDetector must already
        // be assigned before this component wakes.
        inventorySO.inventory.GetComponent<ResourceDetector>().SetButtonEvent += SetButton;
    }

    public void SetButton(object sender, EventArgs args) {
        CollectButtonEventArgs argument = args as CollectButtonEventArgs;
        // An instrument type with no matching case keeps the previous icon, but the overlay below
        // is still updated.
        switch (argument.instrumentType) {
            case InstrumentType.IronAxe: {
                icon.sprite = axeSprite;
                break;
            }
            case InstrumentType.IronPickaxe: {
                icon.sprite = pickaxeSprite;
                break;
            }
            case InstrumentType.IronHoe: {
                icon.sprite = hoeSprite;
                break;
            }
            case InstrumentType.Hand: {
                icon.sprite = handSprite;
                break;
            }
        }
        activeImage.gameObject.SetActive(argument.active);
    }
}
