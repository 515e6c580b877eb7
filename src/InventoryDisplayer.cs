/*
 * Binds the inventory grid's item views to the inventory's slots and redraws them. Views are
 * gathered from the pockets parent first, then the backpack parent. View i is bound to
 * inventorySlots[i], so the slot list needs at least as many entries as there are views. Clicks go
 * to the selection controller, and drags go to every equipment view so those views can highlight
 * matching slots.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class InventoryDisplayer : MonoBehaviour
{
	public SelectedItemController selected;
	public EquipmentDisplayer equipmentDisplayer;
	public InventorySO inventorySO;
	public Transform pocketsParent;
	public Transform backpackParent;
	[HideInInspector] public List<BaseInventoryItemView> items;   // В инвентаре вот список объектов

	/// <summary>
	/// The alphas are 89/255 (about 0.35) and 191/255 (about 0.75); InactiveColor tints unavailable
	/// slots.
	/// </summary>
	public static Color InactiveColor = new Color(1, 1, 1, 89f / 255f);
	public static Color ActiveColor = new Color(1, 1, 1, 191f / 255f);


	private void Awake()
	{
		// StartCoroutine runs GetItems up to its first yield at once, so if the inventory already
		// exists the views are bound and drawn during Awake.
		StartCoroutine(GetItems());
	}

	private IEnumerator GetItems()
	{
		items = pocketsParent.GetComponentsInChildren<BaseInventoryItemView>().ToList();       // Это все объекты
		items.AddRange(backpackParent.GetComponentsInChildren<BaseInventoryItemView>().ToList());

		while (inventorySO.inventory == null)
		{
			yield return null;
		}

		for (int i = 0; i < items.Count; i++)
		{
			// для подписывания слота инвентаря (точнее itemView) к слоту в инвентаре
			items[i].itemSlot = inventorySO.inventory.inventorySlots[i];

			items[i].ClickEvent += selected.Clicked;                         // для selected controller

			items[i].LongClickEvent += selected.LongClick;

			// каждый итемВиев получает функцию действия
			for (int j = 0; j < equipmentDisplayer.itemsView.Count; j++)
            {
				items[i].draggableObject.OnDragEvent += equipmentDisplayer.itemsView[j].DragCall;
            }

		}

		DisplayInventory();
	}

    private void OnEnable()
    {
		DisplayInventory();
    }

    public void PseudoClick(object sender, System.EventArgs args)
	{
		BaseInventoryItemView itemView = sender as BaseInventoryItemView;
	
	}
	public void DisplayInventory()
	{
		while (inventorySO.inventory == null)
		{
			return;
		}

		for (int i = 0; i < items.Count; i++)
		{
				items[i].DisplayItem();    // Отобразит объекты из объекта инвентарь
		}
	}

}
