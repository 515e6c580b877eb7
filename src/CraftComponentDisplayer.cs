/*
 * Draws one crafting ingredient slot: its sprite, how many the player has against how many are
 * needed, and whether the slot is in use. Pressing and releasing the slot raise
 * showDescriptionEvent, so a listener can show and hide a description.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class CraftComponentDisplayer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{ 
    public static Color availableGreen = new Color(0.26666668f, 0.7176471f, 0.34509805f, 1f);
    public static Color unavailableRed = new Color(1, 0.32941177f, 0.18431373f, 1);

    public static Color AvailableBackground = new Color(1f, 1f, 1f, 0.7490196f);
    public static Color UnavailableBackground = new Color(1f, 1f, 1f, 0.34901962f);

    public Image MainImage;
    public Image Background;
    public Text CurrentCountText;
    public Text MaxCount;

    public event EventHandler showDescriptionEvent;

    public void SetItem(Sprite sprite, int curr, int max)
    {
        MainImage.sprite = sprite;
        
        CurrentCountText.text = curr.ToString();
        // The count turns green once the owned count reaches the need, as with 3 of 2, and red
        // otherwise, as with 1 of 2.
        CurrentCountText.color = curr >= max ? availableGreen : unavailableRed;

        MaxCount.text = "/" + max.ToString();
    }

    public void Activate()
    {
        MainImage.gameObject.SetActive(true);
        // The parent of the count text is toggled rather than the text itself, and the background
        // alpha tells used slots from empty ones.
        CurrentCountText.transform.parent.gameObject.SetActive(true);

        Background.color = AvailableBackground;
    }

    public void Deactivate()
    {
        MainImage.gameObject.SetActive(false);
        CurrentCountText.transform.parent.gameObject.SetActive(false);

        Background.color = UnavailableBackground;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if ( showDescriptionEvent != null )
        {
            // The sibling index identifies which slot was touched. The flag is true on press and
            // false on release.
            showDescriptionEvent(this, new ComponentDescriptionEventArgs(transform.GetSiblingIndex(), true));
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if ( showDescriptionEvent != null )
        {
            showDescriptionEvent(this, new ComponentDescriptionEventArgs(transform.GetSiblingIndex(), false));
        }
    }
}
