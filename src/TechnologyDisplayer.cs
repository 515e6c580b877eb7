/*
 * Clickable card for one technology recipe. On enable it either locks itself with a level notice,
 * when the recipe level is above the player's, or opens and shows allStar outline stars and
 * buildStar filled stars. A click raises clickEvent with the card as sender, and the owner toggles
 * the highlight.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TechnologyDisplayer : MonoBehaviour, IPointerClickHandler
{
    public Image MainImage;
    public Image backImage;
    public Sprite closeSprite;
    public Sprite openSprite;
    public GameObject Highlight;

    public Image NotificationImage;
    public Text notificationText;
    public static Color AvailableBlue = new Color(0, 180 / 255f, 1f, 191 / 255f);

    public static string LevelText = "_craft_tag_at_level";

    public Image lockImage;
    public CraftRecipe recipe;
    [HideInInspector]
    public int allStar;
    [HideInInspector]
    public int buildStar;
    public LocalizationDictionary localizationDictionary;
    public List<Image> allStarImages; //Звездочки отвечающие за общее колличество технологий
    public List<Image> buildStarImages; //Звездочки отвечающие за построенные технологии

    /// <summary>
    /// If nothing is subscribed, OnEnable treats the player level as 1.
    /// </summary>
    public event GetIntDelegate getPlayerLevel;
    public event EventHandler clickEvent;

    public void OnEnable()
    {
        // Every star is hidden first, and buildStarImages must be at least as long as
        // allStarImages.
        for (int i = 0; i < allStarImages.Count; i++)
        {
            allStarImages[i].gameObject.SetActive(false);
            buildStarImages[i].gameObject.SetActive(false);
        }


        int level = getPlayerLevel == null ? 1 : getPlayerLevel();
        //Если уровень крафта выше уровня игрока то он становится недоступным для изучения
        if (recipe.Level > level)
        {
            backImage.sprite = closeSprite;
            NotificationImage.gameObject.SetActive(true);
            NotificationImage.color = CraftComponentDisplayer.unavailableRed;
            notificationText.gameObject.SetActive(true);
            lockImage.gameObject.SetActive(true);
            // Notice reads the localized LevelText value, a space, then the level, for example the
            // prefix followed by " 5".
            notificationText.text = localizationDictionary.GetLocalizedValueName(LevelText, "not localized") + " " + recipe.Level.ToString();
        }
        else
        {
            backImage.sprite = openSprite;
            NotificationImage.gameObject.SetActive(true);
            NotificationImage.color = new Color(0, 0, 0, 0f);
            notificationText.gameObject.SetActive(false);
            // allStar and buildStar must not exceed their image lists.
            for (int i = 0; i < allStar; i++)
            {
                allStarImages[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < buildStar; i++)
            {
                buildStarImages[i].gameObject.SetActive(true);
            }
        }
    }

    public void DisplayRecipe()
    {
        // Called on pointer click and by the owner to reselect a card from code.
        if (clickEvent != null) clickEvent(this, new EventArgs());
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        DisplayRecipe();
    }

    public void HighlightObject()
    {
        Highlight.SetActive(true);
    }
    public void DehighlightObject()
    {
        Highlight.SetActive(false);
    }
}
