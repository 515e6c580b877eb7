using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class EquipmentDisplayer : MonoBehaviour
{
	public InventorySO inventorySO;
	public SelectedItemController Selector;
	public List<EquipmnetItemView> itemsView;
	public TransformSO cameraTransform;
    private void Awake()
    {
		// Binding waits in a coroutine because the inventory may not exist yet at Awake.
		StartCoroutine(SetSlots());
	}

	public IEnumerator SetSlots()
    {
		while(inventorySO.inventory == null)
        {
			yield return null;
        }

		// Views map to EquipmentSlots by index, so itemsView must not outnumber them.
		for (int i = 0; i < itemsView.Count; i++)
		{
			// для подписывания слота инвентаря (точнее itemView) к слоту в оружии
			itemsView[i].itemSlot = inventorySO.inventory.EquipmentSlots[i];

			// подписываем event об обновлении значений слотов
			// и действие с каждым слотом слота итемВиева
			itemsView[i].ClickEvent += Selector.Clicked;                         // для selected controller
			itemsView[i].LongClickEvent += Selector.LongClick;
			itemsView[i].itemSlot.OnSomeValuesChanged += itemsView[i].ValueChange; // для внутренней части скрипта itemView
		}

		DisplayItems();

	}


	public void OnEnable()
    {
		// Skipped until the inventory exists, as in DisplayItems; SetSlots draws once it does.
		if (inventorySO.inventory == null) { return; }
		cameraTransform.transform = inventorySO.inventory.transform.Find("InUICamera");
		inventorySO.inventory.transform.Find("InUICamera").gameObject.SetActive(true);
		DisplayItems();
    }


	public void DisplayItems()
	{
		// Skipped until the inventory exists; SetSlots redraws once it does.
		if (inventorySO.inventory == null) { return; }

		for (int i = 0; i < itemsView.Count; i++)
		{ itemsView[i].DisplayItem(); }
	}

    private void OnDisable()
    {
		if (inventorySO.inventory == null) { return; }
		inventorySO.inventory.transform.Find("InUICamera").gameObject.SetActive(false);
	}
}
