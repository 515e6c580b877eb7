using UnityEngine;
using UnityEngine.UI;

public class EquipmnetItemView : BaseInventoryItemView
{
	public Image itemIcon;          // иконка которая всегда видна, которая какого-то определённого предмета

	private void Awake()
	{
		draggableObject.OnDragEvent += DragCall;
	}

	public override void DisplayItem()
	{
		base.DisplayItem();                      // отображаем какой-либо предмет

		// The placeholder icon shows only while the slot is empty.
		itemIcon.gameObject.SetActive(itemSlot.ItemID == InventorySlot.noItemId ? true : false);          // если в слоте нет предмета, то показываем иконку
	}

	// метод показывающий обновление иконки в соответствии со значением предмета
	public void ValueChange(object sender, System.EventArgs args)
	{
		DisplayItem();
	}

	// метод вызываемый когда взятие чего-либо
	public void DragCall(object sender, System.EventArgs args)
	{
	
		DraggableObject draggable = sender as DraggableObject;
		DragEventArgs dragArg = args as DragEventArgs;

		// On drag start, equipment slots with the dragged item's type are highlighted; drag end
		// clears all.
		if (dragArg.isBegin)
		{
			// The dragged item is read through the view that owns the dragged object.
			if (itemSlot.ItemType == draggable.displayer.itemSlot.ItemType)
			{
				HightlightImage.gameObject.SetActive(true);
			}
			else
			{
				HightlightImage.gameObject.SetActive(false);
			}
		}
		else
		{
			HightlightImage.gameObject.SetActive(false);
		}

	}
}
