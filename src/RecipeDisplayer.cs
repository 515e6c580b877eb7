/*
 * Draws one recipe cell in the craft grid and passes clicks to its owner. The owner supplies the
 * player level and localized text through events, sets the recipe, then calls OnEnable by hand to
 * draw it. A click or DisplayRecipe raises clickEvent with the cell as sender.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public delegate int GetIntDelegate();
public delegate string GetStringDelegate(string str);

public class RecipeDisplayer : MonoBehaviour, IPointerClickHandler
{
    public static Color AvailableBlue = new Color(0, 0.705f, 1, .749f);

    public static string LevelText = "At Level ";
    static string levelTag = "_craft_tag_at_level";

    public Sprite AvailableBackground;
    public Sprite UnavailableBackground;

    public Image BackgroundImage;
    public Image MainImage;
    public GameObject Highlight;
    public Image NotificationImage;
    public Text notificationText;
    public Image Lock;

    private CraftRecipe Recipe;

    public event GetIntDelegate getPlayerLevel;
    public event GetStringDelegate getLocalizedText;

    public event EventHandler clickEvent;

    public CraftRecipe recipe
    {
        get
        {
            return Recipe;
        }
    }

    public void OnEnable()
    {
        // Instantiate fires OnEnable on an active prefab before SetRecipe runs, so that first call
        // returns here and the owner draws the cell later.
        if (Recipe == null)
        {
            return;
        }

        // With no level handler the player counts as level 1, so any recipe above level 1 shows as
        // locked.
        int Level = 1;

        if(getPlayerLevel != null)
        {
            Level = getPlayerLevel();
        }

        if(recipe.Level > Level)
        {
            NotificationImage.gameObject.SetActive(true);
            NotificationImage.color = CraftComponentDisplayer.unavailableRed;

            notificationText.gameObject.SetActive(true);
            // getLocalizedText is called without a null check, so it must be subscribed before a
            // recipe is shown.
            notificationText.text = getLocalizedText(levelTag) + " " + recipe.Level.ToString();
            BackgroundImage.sprite = UnavailableBackground;
            Lock.gameObject.SetActive(true);

        }
        else
        {
              NotificationImage.gameObject.SetActive(true);
            // A fully transparent colour keeps the notification object active but invisible behind
            // the recipe name.
            NotificationImage.color = new Color(0, 0, 0, 0);

            notificationText.gameObject.SetActive(true);
            notificationText.color = Color.white;
            notificationText.text = getLocalizedText(recipe.Name);

            BackgroundImage.sprite = AvailableBackground;
            Lock.gameObject.SetActive(false);

        }
    }

    public void DisplayRecipe()
    {
        // This does nothing until both a listener and a recipe exist.
        if(clickEvent != null && recipe != null)
        {
            clickEvent.Invoke(this, new EventArgs());
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DisplayRecipe();
    }

    public void SetRecipe(CraftRecipe cr)
    {
        Recipe = cr;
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
