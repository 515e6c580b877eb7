/*
 * One crate slot in the rewards panel: it draws its RewardController as empty, available or used
 * up, and forwards clicks and press/release to listeners. Sprites come through getBoxSprite.
 * Events are raised only when the slot holds a reward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public delegate Sprite GetBoxSpriteDelegate(int id);

public class RewardDisplayer : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	private RewardController rewardController;
	
	public Image mainImage;
	public Image backgroundImage;
	public Text countText;
    public Transform highlightTransform;

	public event GetBoxSpriteDelegate getBoxSprite;

    public event EventHandler onClick;
    public event EventHandler onPointerUpDown;

    /// <summary>
    /// Half-transparent white tint for a crate with zero count.
    /// </summary>
    public static Color inactiveOpasity = new Color(1, 1, 1, 0.5f);

	public RewardController Reward
	{
		get
		{
			return rewardController;
		}
		set
		{
			rewardController = value;
		}
	}

	public void Display()
	{
		// An empty slot hides image, highlight and count and takes the inventory's inactive
		// background color.
		if (rewardController == null)
		{
			mainImage.gameObject.SetActive(false);
            highlightTransform.gameObject.SetActive(false);
            countText.gameObject.SetActive(false);

            backgroundImage.color = InventoryDisplayer.InactiveColor;
			
			return;
		}
		
		// The image hidden for an empty slot shows again. A crate with zero count stays visible at
		// half opacity without a count.
		mainImage.gameObject.SetActive(true);
		if (rewardController.count > 0)
		{
			// Count above zero: full-color sprite and visible count text, e.g. "3".
			mainImage.sprite = getBoxSprite.Invoke(rewardController.reward.id);
			mainImage.color = Color.white;

			countText.text = rewardController.count.ToString();
			countText.gameObject.SetActive(true);

			backgroundImage.color = Color.white;
		}
		else
		{
            mainImage.sprite = getBoxSprite.Invoke(rewardController.reward.id);
            countText.gameObject.SetActive(false);
			mainImage.color = inactiveOpasity;

            backgroundImage.color = Color.white;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (rewardController == null)
		{
			return;
		}

        // The sender is this slot, which AllRewardsDisplayer casts back to select it.
        onClick.Invoke(this, new EventArgs());
	}

    public void Dehighlight()
    {
        highlightTransform.transform.gameObject.SetActive(false);
    }

    public void Highlight()
    {
        highlightTransform.transform.gameObject.SetActive(true);
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (rewardController == null)
        {
            return;
        }
        // Press sends pressed = true and release false; AllRewardsDisplayer uses these to show and
        // hide the contents popup.
        onPointerUpDown.Invoke(this, new LongClickEventArgs(true));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (rewardController == null)
        {
            return;
        }
        onPointerUpDown.Invoke(this, new LongClickEventArgs(false));
    }
}
