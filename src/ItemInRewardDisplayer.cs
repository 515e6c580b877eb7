/*
 * One roulette cell: it shows a rolled reward's sprite and count and keeps that reward for the
 * grant, getting the sprite through getSprite, which AllRewardsDisplayer hooks to its atlas.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate Sprite GetItemSpriteDelegate(int id);

public class ItemInRewardDisplayer : MonoBehaviour
{
    public event GetItemSpriteDelegate getSprite;

    public Image ItemImage;
    public Text countText;
    public Reward reward;

    public void OnEnable()
    {
        // Enabling, or a direct call from the roulette reset, blanks the cell and destroys a
        // leftover shine clone under it.
        ItemImage.gameObject.SetActive(false);
        countText.gameObject.SetActive(false);

        var shiningObject = transform.Find("Shining(Clone)");

        if (shiningObject != null)
        {
            Destroy(shiningObject.gameObject);
        }
    }

    public void Display(Sprite sprite, int count)
    {
        ItemImage.sprite = sprite;
        countText.text = count.ToString();
    }

    public void Display(Reward newRew)
    {
        ItemImage.gameObject.SetActive(true);
        countText.gameObject.SetActive(true);

        // Kept so AllRewardsDisplayer.GetReward can read the item id and count of the cell that
        // lands third.
        reward = newRew;

        ItemImage.sprite = getSprite.Invoke(reward.itemID);
        countText.text = reward.count.ToString();
    }
}
