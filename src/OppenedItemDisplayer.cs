/*
 * Shows one item slot. SetItem assigns the sprite, and Activate and Deactivate show or hide it and
 * set the background alpha. Pressing and releasing the pointer raises showDescriptionEvent with
 * the slot's sibling index and a pressed flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OppenedItemDisplayer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image MainImage;
    public Image Background;

    public static Color availableBackground = new Color(1f, 1f, 1f, 0.7490196f);
    public static Color unavailableBackground = new Color(1f, 1f, 1f, 0.34901962f);


    public event System.EventHandler showDescriptionEvent;
    
    public void SetItem(Sprite sprite)
    {
        MainImage.sprite = sprite;
    }

    public void Activate()
    {
        MainImage.gameObject.SetActive(true);
        Background.color = availableBackground;
    }

    public void Deactivate()
    {
        MainImage.gameObject.SetActive(false);
        Background.color = unavailableBackground;
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        // The sibling index tells listeners which slot among its siblings was touched; true marks
        // a press, and OnPointerUp sends false on release.
        showDescriptionEvent?.Invoke(this, new ComponentDescriptionEventArgs(transform.GetSiblingIndex(), true));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        showDescriptionEvent?.Invoke(this, new ComponentDescriptionEventArgs(transform.GetSiblingIndex(), false));
    }
}
