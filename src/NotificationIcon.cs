using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class NotificationIcon : MonoBehaviour
{
    public CraftQueueControllerSO craft;
    public Text countText;

    private void Start()
    {
        craft.queueController.OnQueueChanged += OnChange;

        OnChange();
    }

    private void OnDestroy()
    {
        craft.queueController.OnQueueChanged -= OnChange;
    }

    /// <summary>
    /// Counts the ready slots that hold an item and hides this object at zero. The queue
    /// subscription stays until OnDestroy, so it can reappear.
    /// </summary>
    public void OnChange()
    {
        int availableCount = craft.queueController.readyItems.Count(item => item.ItemID != InventorySlot.noItemId);

        if (availableCount != 0)
        {
            gameObject.SetActive(true);
            countText.text = availableCount.ToString();
        }
        else gameObject.SetActive(false);
    }
}
