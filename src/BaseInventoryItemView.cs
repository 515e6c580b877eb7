/*
 * Draws one inventory slot in the UI and passes on its clicks, long presses and redraws as events.
 * A displayer assigns itemSlot and subscribes to the events. DisplayItem then reads the slot to
 * choose the sprite, the background tint, and whether a count, a durability bar or neither is
 * shown. It raises OnDisplayEvent last, so listeners see the finished state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseInventoryItemView : MonoBehaviour
{
	public Image mainImage;
	public Transform slider;
	public Text countText;
	public Image HightlightImage;
	public SpriteAtlasContainer Sprites;
	public DraggableObject draggableObject;
	[HideInInspector] public InventorySlot itemSlot;
	public event System.EventHandler ClickEvent;          // моё событие при клике
	public event System.EventHandler LongClickEvent;
	public event System.EventHandler OnDisplayEvent;

	public virtual void DisplayItem()
	{
		mainImage.gameObject.SetActive(true);

		mainImage.sprite = Sprites.GetSpriteByName(itemSlot.ItemName);

		if (!itemSlot.available)
		{
			GetComponent<Image>().color = InventoryDisplayer.InactiveColor;
		}
		else GetComponent<Image>().color = Color.white;

		switch (itemSlot.DisplayItem())
		{
			case DisplayItemStatus.CountOnly:
				slider.gameObject.SetActive(false);
				countText.gameObject.SetActive(true);
				countText.text = itemSlot.CurrentCount.ToString();
				break;

			case DisplayItemStatus.SliderOnly:
				countText.gameObject.SetActive(false);
				slider.gameObject.SetActive(true);
				// Fill is current durability over max durability, so 30 of 60 gives 0.5. The
				// slot's item info must be an EquipmentItemInfo here, and the slider's first child
				// holds the fill image.
				slider.GetChild(0).GetComponent<Image>().fillAmount = itemSlot.currentDurability / ((EquipmentItemInfo)itemSlot.ItemInfo).maxDurability;
				break;

			case DisplayItemStatus.Nothing:
				slider.gameObject.SetActive(false);
				countText.gameObject.SetActive(false);
				break;

			case DisplayItemStatus.NoItem:
				mainImage.gameObject.SetActive(false);
				break;

			default:
				break;
		}

		OnDisplay();
	}

	public void Click()
	{
		ClickEvent?.Invoke(this, new System.EventArgs());
	}

	public void OnDisplay()
	{
		OnDisplayEvent?.Invoke(this, new System.EventArgs());
	}

	public void LongClick(bool Pressed)
	{
		LongClickEvent?.Invoke(this, new LongClickEventArgs(Pressed));
	}

	public void SelectItem()
	{
		if (HightlightImage != null)
			HightlightImage.gameObject.SetActive(true);
	}

	public void DeselectObject()
	{
		if (HightlightImage != null)
			HightlightImage.gameObject.SetActive(false);
	}
}
