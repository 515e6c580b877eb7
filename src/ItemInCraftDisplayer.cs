/*
 * Draws one craft-queue slot according to its ItemInCraft type. An Available slot hides the image,
 * notice and lock; a Busy slot shows only the item image; an Unavailable slot shows the lock and
 * the coin cost in the notice. ItemInCraft must be set before DisplayItem runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInCraftDisplayer : MonoBehaviour
{
    [SerializeField] public Image ItemImage;
    [SerializeField] public Transform notificationPanel;
    [SerializeField] public Text notificationText;
    [SerializeField] public Transform LockImageTransform;

    private ItemInCraft itemInCraft;

    public ItemInCraft ItemInCraft
    {
        get
        { 
            return itemInCraft;
        }
        set
        {
            itemInCraft = value;
        }
    }

    public void DisplayItem()
    {
       // A type outside these three cases leaves every child object as it was.
       switch (itemInCraft.type)
        {
            case ItemInQueueType.Available:
                {
                    ItemImage.gameObject.SetActive(false);
                    notificationPanel.gameObject.SetActive(false);
                    LockImageTransform.gameObject.SetActive(false);
                    } break;
            case ItemInQueueType.Busy:
                {
                    ItemImage.gameObject.SetActive(true);
                    notificationPanel.gameObject.SetActive(false);
                    LockImageTransform.gameObject.SetActive(false);
                } break;
            case ItemInQueueType.Unavailable:
                {
                    ItemImage.gameObject.SetActive(false);

                    notificationPanel.gameObject.SetActive(true);

                    LockImageTransform.gameObject.SetActive(true);

                    // The cost text is written only here, so it keeps its last value while the
                    // panel is hidden.
                    notificationText.text = ItemInCraft.coinCost.ToString();
                }break;
        }    
    }

}
