using UnityEngine;

/// <summary>
/// Granted items that did not fit into the inventory yet. GameManager uploads cloudItems to the
/// server, downloads them into PlayerPrefs "cloud_storage" and hands them to the inventory when the
/// player spawns.
/// </summary>
[CreateAssetMenu(menuName = "Inventory/Cloud Storage", fileName = "CloudStorage")]
public class CloudStorage : ScriptableObject
{
    public CloudItemsData cloudItems = new CloudItemsData();

    private const string saveKey = "cloud_storage";

    /// <summary>
    /// Replaces the items with the downloaded ones; nothing changes when none were downloaded.
    /// </summary>
    public void LoadFromPrefs()
    {
        CloudItemsData data = JsonUtility.FromJson<CloudItemsData>(PlayerPrefs.GetString(saveKey, string.Empty));
        if (data != null)
            cloudItems = data;
    }

    /// <summary>
    /// Keeps count more of the named item; equal names share one entry.
    /// </summary>
    public void Add(string itemName, int count)
    {
        CloudItem item = cloudItems.cloudItems.Find(someItem => someItem.imageName == itemName);
        if (item != null)
            item.count += count;
        else
            cloudItems.cloudItems.Add(new CloudItem(itemName, count));
    }
}
