/*
 * Holds one inventory cell: an item reference, a stack count, durability, availability and the
 * item types the cell accepts. The static helpers move contents between two cells. MergeSlots
 * checks that both are available and type-compatible, then swaps different items or stacks equal
 * ones. StackItems falls back to a swap when either stack is full. Only the contents move; Index,
 * SlotType and available stay with each cell.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class InventorySlot
{
	public int Index;
	public int CurrentCount = 0;
	public float currentDurability = 0;
	public bool available = false;
	[SerializeField] public BaseItemInfo ItemInfo;
	public InventorySlotType SlotType;

	public static int noItemId = -1;
	public static string noItemName = "None";

	public event EventHandler SlotEvent;
	public event EventHandler OnSomeValuesChanged;
	public InventorySlot() { }

	public bool IsEmpty => ItemInfo == null;
	public bool IsFullStack
	{
		// An empty slot is never full.
		get => !IsEmpty ? CurrentCount >= ItemInfo.MaxInStack : false;
	}


	public void AddToStack(ref int count)
	{
		if (IsEmpty) return;
		CurrentCount += count;
		if (CurrentCount > ItemInfo.MaxInStack)
		{
			// On overflow, count returns the excess: max 10, current 7 and count 5 give current 10
			// and count 2.
			count = CurrentCount - ItemInfo.MaxInStack;
			CurrentCount = ItemInfo.MaxInStack;
		}
	}
	public int ItemID => ItemInfo == null ? noItemId : ItemInfo.Id;
	public string ItemName => ItemInfo == null ? noItemName : ItemInfo.Name;
	/// <summary>
	/// An empty slot reports its own accepted type, so compatibility checks still work on it.
	/// </summary>
	public InventorySlotType ItemType => ItemInfo == null ? SlotType : ItemInfo.InventorySlotType;

	public void ClearSlot()
	{
		ItemInfo = null;
		currentDurability = 0;
		CurrentCount = 0;
	}

	public string ToJson() => JsonUtility.ToJson(this) + ItemInfo.Id;

	public static void SwapItems(InventorySlot slot1, InventorySlot slot2)
	{
		if (IsSlotsValid(slot1, slot2) == false) return;

		int buffCount = slot1.CurrentCount;
		float buffDurability = slot1.currentDurability;
		BaseItemInfo buffItem = slot1.ItemInfo;

		// swap
		slot1.CurrentCount = slot2.CurrentCount; // передача данных количества в первую ячейку
		slot1.currentDurability = slot2.currentDurability; // передача выносливости/здоровья предмета в первую ячейку
		slot1.ItemInfo = slot2.ItemInfo; // забираем ItemInfo вторго предмета

		slot2.CurrentCount = buffCount; // передача количества предмета во вторую ячейку из буфера
		slot2.currentDurability = buffDurability;
		slot2.ItemInfo = buffItem; // забираем Itemnfo первого предмета
	}

	public static void StackItems(InventorySlot slot1, InventorySlot slot2)
	{
		if ((slot1.ItemID != slot2.ItemID) || (slot1.ItemID == noItemId) || (slot2.ItemID == noItemId)) return;

		if ((slot1.CurrentCount == slot1.ItemInfo.MaxInStack) || (slot2.CurrentCount == slot2.ItemInfo.MaxInStack))
		{
			SwapItems(slot1, slot2);
			return;
		}

		if (slot1.CurrentCount + slot2.CurrentCount <= slot2.ItemInfo.MaxInStack)
		{
			slot2.CurrentCount += slot1.CurrentCount;
			slot1.ClearSlot();
		}
		else
		{
			Debug.Log("Stacking with overflow");
			// Example with max 20: slot1 at 8 and slot2 at 15 sum to 23, so slot2 becomes 20 and
			// slot1 keeps 3.
			int overfow = slot2.CurrentCount + slot1.CurrentCount - slot1.ItemInfo.MaxInStack;
			slot1.CurrentCount = overfow;
			slot2.CurrentCount = slot1.ItemInfo.MaxInStack;
		}
	}

	public static void MergeSlots(InventorySlot slot1, InventorySlot slot2)
	{
		if (IsSlotsValid(slot1, slot2) == false) return;

		if (slot1.ItemID != slot2.ItemID)
		{
			SwapItems(slot1, slot2);
		}
		else
		{
			StackItems(slot1, slot2);
		}
	}

	public bool CanAddEvent(Delegate e)
	{
		// Delegate equality compares target and method, so the same handler on the same object
		// counts as already added.
		if (SlotEvent == null) return true;

		foreach (var item in SlotEvent.GetInvocationList())
			if (item == e)
				return false;

		return true;
	}

	public static bool IsSlotsValid(InventorySlot slot1, InventorySlot slot2)
	{
		// Types are bit masks: each slot's accepted mask must share a bit with the other slot's
		// item type, checked both ways.
		return slot1.available && slot2.available && (((slot2.SlotType & slot1.ItemType) != 0) && (slot1.SlotType & slot2.ItemType) != 0);
	}


	public DisplayItemStatus DisplayItem()
	{
		return ItemInfo == null ? DisplayItemStatus.NoItem : ItemInfo.DisplayItem();
	}

	/// <summary>
	/// Moves nothing itself; it only raises SlotEvent naming the other slot.
	/// </summary>
	public virtual void MergeSlots(InventorySlot mergeWiht)
	{
		// invoke event SlotEvent
		if (SlotEvent != null)
		{
			SlotEvent.Invoke(this, new SlotEventArgs(mergeWiht));
		}
	}

	public void ValuesChanged()
	{
		if (OnSomeValuesChanged != null)
			OnSomeValuesChanged(this, new EventArgs());
	}
}
