/*
 * Asset that keeps item definitions as pairs of type name and JSON, and rebuilds typed
 * BaseItemInfo objects from them. SaveData writes each item's assembly-qualified type name and
 * JSON. LoadData reverses this, creating each instance by reflection and filling it with
 * FromJsonOverwrite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Inventory/Create Storage", fileName = "ItemsStorage")]
public class ItemsStorage : ScriptableObject
{
	public List<ItemData> ItemDataList = new List<ItemData>();
	public List<BaseItemInfo> Items = new List<BaseItemInfo>();

	public BaseItemInfo this[int index]
	{
		get
		{
			// Each read rebuilds Items, so every access returns a freshly created object.
			LoadData();
			if (index >= 0 && index < Items.Count)
			{
				return Items[index];
			}
			else return null;
		}
	}

	public void LoadData()
	{
		Items = new List<BaseItemInfo>();
		foreach (var itemData in ItemDataList)
		{
			// Entries with an empty type or empty JSON are skipped, so Items indices can drift
			// from ItemDataList indices.
			if (!itemData.IsValid())
				continue;

			Type type = Type.GetType(itemData.Type);

			BaseItemInfo itemInfo = (BaseItemInfo)Activator.CreateInstance(type);
			JsonUtility.FromJsonOverwrite(itemData.Json, itemInfo);

			Items.Add(itemInfo);
		}
	}

	public void SaveData()
	{
		ItemDataList = new List<ItemData>();
		foreach (var item in Items)
		{
			string type = item.GetType().AssemblyQualifiedName;
			string json = JsonUtility.ToJson(item);

			ItemDataList.Add(new ItemData(type, json));
		}
	}

	public void UpdateData(string json)
	{
		// Expects a JSON object whose allItemsData field holds the entries.
		AllItemsData allItemsData = JsonUtility.FromJson<AllItemsData>(json);
		ItemDataList = allItemsData.allItemsData;
		LoadData();
	}

	public void AddItem(BaseItemInfo item)
	{

	}

	public void RemoveItem(BaseItemInfo item)
	{

	}

	[Serializable]
	public struct ItemData
	{
		public string Type;
		public string Json;

		public ItemData(string type, string json)
		{
			Type = type;
			Json = json;
		}

		public bool IsValid()
		{
			return !string.IsNullOrEmpty(Type) && !string.IsNullOrEmpty(Json);
		}
	}
	[Serializable]
	public struct AllItemsData
	{
		public List<ItemData> allItemsData;
	}

}
