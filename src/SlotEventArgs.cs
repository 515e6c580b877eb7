/*
 * Payload naming the other slot in a slot merge request.
 */
using UnityEngine;

public class SlotEventArgs : System.EventArgs
{
	public InventorySlot Slot;

	public SlotEventArgs(InventorySlot slot)
	{
		Slot = slot;
	}
}
