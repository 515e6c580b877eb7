/*
 * Draws the controller's craft queue, reached through the shared asset. Slot 0 is shown as the
 * current item with a timer, a count and a skip button. The other slots are shown by child
 * displayers bound to the controller's slot objects. The whole view redraws on each
 * OnQueueChanged, and gold can be spent to finish the current item at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CraftQueueDisplayer : MonoBehaviour
{
    public CraftQueueControllerSO craftQueue;
    public RightTime rightTime;
    public SpriteAtlasContainer atlases;
    public Transform queueContainer;
    [HideInInspector] public List<ItemInCraftDisplayer> queue;

    public Image currentItem;
    public Text timerText;
    public Text countText;
    public Transform skipButton;
    public Text skipPriceText;
    public Text PlayerCoins;
    public PopUpController popUpController;
    [HideInInspector] public List<BaseInventoryItemView> readyItems;
    private PlayerManager playerManager;

    [Range(1, 1000)] public int secondsPerCoin = 1;

    public void Awake()
    {
        // The PlayerManager lives on the controller's GameObject.
        playerManager = craftQueue.queueController.GetComponent<PlayerManager>();
        queue = queueContainer.GetComponentsInChildren<ItemInCraftDisplayer>().ToList();
        // Starts at 1 because slot 0 is shown as the current item. Displayer i-1 is bound to slot
        // i, so the container needs at least Count-1 children.
        for (int i = 1; i < craftQueue.queueController.craftQueue.Count; i++)
        {
            queue[i - 1].ItemInCraft = craftQueue.queueController.craftQueue[i];
            queue[i - 1].DisplayItem();
        }

        // Subscribes once in Awake, until OnDestroy; the displayer is redrawn on every controller
        // change, including once per second of crafting.
        craftQueue.queueController.OnQueueChanged += OnQueueChanged;

        DisplayCurrentItem();
        DisplayOtherItems();
    }

    private void OnDestroy()
    {
        craftQueue.queueController.OnQueueChanged -= OnQueueChanged;
    }

    public void OnEnable()
    {
    }

    public void DisplayPlayerCoins()
    {
        PlayerCoins.text = playerManager.currentPlayerStats.goldCoin.ToString();
    }

    /// <summary>
    /// Shows the current-item widgets only when slot 0 holds an item; the skip price and button
    /// state are refreshed on each redraw.
    /// </summary>
    public void DisplayCurrentItem()
    {
        if (craftQueue.queueController.craftQueue[0].itemID != InventorySlot.noItemId)
        {
            skipButton.gameObject.SetActive(true);
            SetSkipButton();
            currentItem.gameObject.SetActive(true);
            timerText.gameObject.SetActive(true);
            countText.gameObject.SetActive(true);
            currentItem.sprite = atlases.GetItemSpriteById(craftQueue.queueController.craftQueue[0].itemID);
            timerText.text = rightTime.ToReadableString(craftQueue.queueController.craftQueue[0].timeToCraft);
            countText.text = craftQueue.queueController.craftQueue[0].countToCraft.ToString();
        }
        else
        {
            skipButton.gameObject.SetActive(false);
            currentItem.gameObject.SetActive(false);
            timerText.gameObject.SetActive(false);
            countText.gameObject.SetActive(false);
        }
    }

    public void SetSkipButton()
    {
        int goldCoin = playerManager.currentPlayerStats.goldCoin;
        int skipPrice = CalculateSkipPrice();
        // The button is clickable only when the player's gold covers the price.
        skipButton.GetComponent<Button>().interactable = goldCoin >= skipPrice;
        skipPriceText.text = skipPrice.ToString();
    }

    /// <summary>
    /// Rounds the remaining seconds up to whole coins by repeated subtraction. At 60 seconds per
    /// coin, 125 s goes 125, 65, 5, then below zero, giving 3. Zero time costs 0.
    /// </summary>
    public int CalculateSkipPrice()
    {
        int skipTime = craftQueue.queueController.craftQueue[0].timeToCraft;
        int result = 0;
        while (skipTime > 0)
        {
            result++;
            skipTime -= secondsPerCoin;
        }

        return result;
    }

    public void DisplayOtherItems()
    {
        // No rebinding is needed, since MoveQueue moves data between slot objects that keep their
        // places.
        for (int i = 0; i < queue.Count; i++)
        {
            queue[i].ItemImage.sprite = atlases.GetItemSpriteById((queue[i].ItemInCraft.itemID));
            queue[i].DisplayItem();
        }
    }

    public void OnQueueChanged()
    {
        DisplayOtherItems();
        DisplayCurrentItem();
    }

    public void ShowPopUp()
    {
        popUpController.Craft(CalculateSkipPrice());
    }

    /// <summary>
    /// Ignores an empty head or one already at zero time. The price is charged before the time is
    /// zeroed, because in the other order it would compute as 0. StartCraftItem's countdown then
    /// ends at its next check.
    /// </summary>
    public void OnSkipButtonClick()
    {
        if (craftQueue.queueController.craftQueue[0].itemID == InventorySlot.noItemId ||
            craftQueue.queueController.craftQueue[0].timeToCraft == 0)
        {
            return;
        }

        playerManager.ChangeGoldCoin(-CalculateSkipPrice());
        craftQueue.queueController.craftQueue[0].timeToCraft = 0;
    }
}
