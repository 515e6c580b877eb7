/*
 * Slot view for a restoration requirement that shows the held count against the required MaxCount,
 * and raises press and release as description events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RestoreSlotItemView : BaseInventoryItemView, IPointerDownHandler, IPointerUpHandler
{
	public int MaxCount;
	public Text MaxCountText;

	public event System.EventHandler showDesctiptionEvent;

	public override void DisplayItem()
    {
		mainImage.gameObject.SetActive(true);

		GetComponent<Image>().color = Color.white;

		// An empty slot is dimmed, its image is hidden, and OnDisplay is not raised.
		if (itemSlot.ItemID == InventorySlot.noItemId)
		{
			GetComponent<Image>().color = InventoryDisplayer.InactiveColor;
			mainImage.gameObject.SetActive(false);
			return;
		}
		
		mainImage.sprite = Sprites.GetSpriteByName(itemSlot.ItemName);
		countText.text = itemSlot.CurrentCount.ToString();
		MaxCountText.text = "/" + MaxCount.ToString();


		// Count 3 with MaxCount 5 shows 3 and /5 in the not-enough color; a count of 5 or more
		// uses the ready color.
		countText.color = itemSlot.CurrentCount < MaxCount ? RestorableObjectDisplayer.notEnoughtColor : RestorableObjectDisplayer.readyColor;

		OnDisplay();

	}

	
	public void OnPointerDown(PointerEventData eventData)
	{
		showDesctiptionEvent?.Invoke(this, new LongClickEventArgs(true));
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		showDesctiptionEvent?.Invoke(this, new LongClickEventArgs(false));
	}
}
