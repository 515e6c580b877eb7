/*
 * Builds the list of inventory slots, either fresh or restored from a JSON string kept in
 * PlayerPrefs under the given key. LoadInventory always starts from InitInventorySlots(maxSize),
 * so the result has exactly maxSize slots. It rebuilds the item storage before matching saved item
 * ids against it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class InventoryController
{
	public static List<InventorySlot> LoadInventory(ItemsStorage storage, string key, int maxSize, int availableSize, InventorySlotsType loadType)
	{
		string inventory = PlayerPrefs.GetString(key, string.Empty);
		List<InventorySlot> newInventory = InitInventorySlots(maxSize);
		storage.LoadData();

		if (inventory != string.Empty)
		{
			AllSlotData allSlot = JsonUtility.FromJson<AllSlotData>(inventory); // Создаем объект AllSlotData из полученной строки Json

			// Saved slots overwrite the fresh ones by position; saved entries past maxSize are
			// dropped.
			for (int i = 0; i < allSlot.slotsData.Length && i < newInventory.Count; i++)
			{
				newInventory[i] = JsonUtility.FromJson<InventorySlot>(allSlot.slotsData[i].slotInfo);

				// Binding by id makes the slot share the storage's item instance; with no match,
				// the deserialized value stays.
				BaseItemInfo existingItem = Array.Find(storage.Items.ToArray(), item => item.Id == allSlot.slotsData[i].itemID);

				if (existingItem != null) // если itemInfo найден в itemStorage
				{
					newInventory[i].ItemInfo = existingItem; // то присваиваем его слоту

				}
				else Debug.Log("item with id: " + allSlot.slotsData[i].itemID + " doesnt exist in storage");
			 }
		}
		else
		{
			Debug.Log("Creating empty inventory with zero slots");

			// Only a fresh inventory applies availableSize: maxSize 10 and availableSize 4 leave
			// slots 0 to 3 available.
			for (int i = 0; i < newInventory.Count; i++)
			{
				newInventory[i].available = (i < availableSize) ? true : false;
			}
		}


		return newInventory;
	}

	public static List<InventorySlot> InitInventorySlots(int maxSize)
	{
		List<InventorySlot> slots = new List<InventorySlot>();
		for (int i = 0; i < maxSize; i++)
		{
			slots.Add(new InventorySlot());
			slots[i].Index = i;
			slots[i].SlotType = Inventory.AllSlotType;
		}
		return slots;
	}
}
