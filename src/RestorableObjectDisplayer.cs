/*
 * Shows a restorable object's name, picture and the item slots it needs, split into top and bottom
 * grids, and drives its build button. SetSlots gathers the slot views, hooks their display and
 * press events, waits until the restorable object exists, then draws. Every slot redraw raises
 * OnDisplayEvent, which calls SetButton, so the button follows the latest slot state.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RestorableObjectDisplayer : MonoBehaviour
{
	public SelectedItemController selected;
	public SpriteAtlasContainer atlases;
	public LocalizationDictionary localization;
	public RestorableObjectSO restorableObjectSO;

	public Image MainImage;
	public Text objectNameText;
	public Transform TopGrid;
	public Transform BottomGrid;
	public Button BuildButton;
	public static Color notEnoughtColor = new Color(229f / 255f, 90f / 255f, 53f / 255f, 1f);
	public static Color readyColor = new Color(116f / 255f, 182f / 255f, 95f / 255f, 255f / 255f);

	public ShowDescriptionOfItem descriptionDisplayer;

	private List<RestoreSlotItemView> TopList;
	private List<RestoreSlotItemView> BottomList;
	private string buildButtonText;

	void Awake()
	{
		// The label is cached before anything changes it, so SetButton can restore it after
		// showing Ready.
		buildButtonText = BuildButton.GetComponentInChildren<Text>().text;
		StartCoroutine(SetSlots());
	}

	public IEnumerator SetSlots()
	{
		TopList = TopGrid.GetComponentsInChildren<RestoreSlotItemView>().ToList();
		BottomList = BottomGrid.GetComponentsInChildren<RestoreSlotItemView>().ToList();

		for (int i = 0; i < TopList.Count; i++)
		{
			TopList[i].OnDisplayEvent += OnDisplay;
			TopList[i].showDesctiptionEvent += descriptionDisplayer.ShowDescriptionInRestObj;
		}

		for (int i = 0; i < BottomList.Count; i++)
		{
			BottomList[i].OnDisplayEvent += OnDisplay;
			BottomList[i].showDesctiptionEvent += descriptionDisplayer.ShowDescriptionInRestObj;
		}


		while (restorableObjectSO.restorableObject == null)
		{
			yield return null;
		}

		DisplayItems();
	}

	private void OnEnable()
	{
		// DisplayItems returns early while the object is missing; SetSlots draws once it appears.
		DisplayItems();
	}
	public void OnDisplay(object sender, System.EventArgs args)
	{
		SetButton();
	}

	public void SetButton()
	{
		// A built object keeps the button off; otherwise the button is enabled only when
		// CheckIsDone returns true.
		if (restorableObjectSO.restorableObject.isBuilded)
		{
			BuildButton.interactable = false;
			BuildButton.GetComponentInChildren<Text>().text = "Ready";
		}
		else
		{
			BuildButton.interactable = restorableObjectSO.restorableObject.CheckIsDone();
			BuildButton.GetComponentInChildren<Text>().text = buildButtonText;
		}
	}

	private void DisplayItems()
	{

		if (restorableObjectSO.restorableObject == null) { return; }
		
		objectNameText.text = localization.GetLocalizedValueName(restorableObjectSO.restorableObject.SaveKey, "not localized");
		MainImage.sprite = atlases.GetRestoreObjectSprite(restorableObjectSO.restorableObject.SaveKey);

		for (int i = 0; i < TopList.Count; i++)
		{
			// View i shows slot i, so TopItems needs at least as many slots as the grid has views.
			TopList[i].itemSlot = restorableObjectSO.restorableObject.TopItems[i];
			// When the requirement list is shorter, MaxCount keeps its earlier value.
			if (restorableObjectSO.restorableObject.TopRestorableList.Count > i)
			{
				TopList[i].MaxCount = restorableObjectSO.restorableObject.TopRestorableList[i].RequiredCount;
            }
		}

		for (int i = 0; i < BottomList.Count; i++)
		{
			BottomList[i].itemSlot = restorableObjectSO.restorableObject.BottomItems[i];
			if(restorableObjectSO.restorableObject.BottomRestorableList.Count > i)
            {
				BottomList[i].MaxCount = restorableObjectSO.restorableObject.BottomRestorableList[i].RequiredCount;
            }
		}

		for (int i = 0; i < TopList.Count; i++)	{ TopList[i].DisplayItem(); }

		for (int i = 0; i < BottomList.Count; i++) { BottomList[i].DisplayItem(); }
	}

	public void OnBuildButtonClick() // called from the button on_click() callback
	{
		restorableObjectSO.restorableObject.CompleteBuild();
		// Refreshes the button at once so it reflects the new built state.
		SetButton();
	}
}
