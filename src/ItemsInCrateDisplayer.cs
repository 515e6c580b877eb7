/*
 * Popup listing a crate's contents: it sets the crate's localized name and description, rebuilds
 * one text line per reward sorted by rarity and colors each line by rarity band. It appears at
 * once and fades out through a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using DG.Tweening;

public class ItemsInCrateDisplayer : MonoBehaviour
{

    /// <summary>
    /// Rarity thresholds, tested from legendaryValue upward, so lower rarity numbers fall into
    /// rarer bands.
    /// </summary>
    public float commonValue;
    public float rareValue;
    public float epicValue;
    public float legendaryValue;

    public Color commonColor = new Color();
    public Color rareColor=new Color();
    public Color epicColor=new Color();
    public Color legendaryColor=new Color();

    public Text crateNameText;
    public Text crateDescriptionText;
    public Transform itemsTextsContainer;
    public GameObject textPrefab;
    public RewardsStorage rewardsStorage;
    public ItemsStorage items;
    public LocalizationDictionary localization;
    public CanvasGroup canvasGroup;

    public void OnEnable()
    {
        // Starts invisible; ShowDisplayer makes it opaque.
        canvasGroup.alpha = 0f;
    }

    public void ShowDisplayer()
    {        
        // A hide fade still running would take the alpha back to zero.
        canvasGroup.DOKill();
        canvasGroup.alpha = 1f;
    }

    public void DisplayCrateItems(RewardContainter rew)
    {
        crateNameText.text = localization.GetLocalizedValueName(rew.name, "not localized");
        crateDescriptionText.text = localization.GetLocalizedValueDescription(rew.name, "not localized");

        for (int i = 0; i < itemsTextsContainer.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and the new lines added below are untouched.
            Destroy(itemsTextsContainer.GetChild(i).gameObject);
        }

        // Ascending rarity order puts the lowest rarity numbers, the rarest bands, first.
        var rewardsInCrate = rew.rewardList.OrderBy(r => r.rarity).ToList();

        for (int i = 0; i < rewardsInCrate.Count; i++)
        {
            var itemText = Instantiate(textPrefab, itemsTextsContainer).GetComponent<Text>();

            // The item name comes from the storage entry with a matching Id and is then localized.
            var itemName = items.Items.FirstOrDefault(it => it.Id == rewardsInCrate[i].itemID).Name;

            itemText.text = rewardsInCrate[i].count.ToString() + "x " + localization.GetLocalizedValueName(itemName, "not localized");
            // The first threshold the rarity is under picks the color: with legendaryValue 5,
            // epicValue 15 and rarity 10, the line is epic. A rarity not under commonValue keeps
            // the prefab's color.
            if (rewardsInCrate[i].rarity < legendaryValue)
            {
                itemText.color = legendaryColor;
            }
            else if(rewardsInCrate[i].rarity < epicValue)
            {
                itemText.color = epicColor;
            }
            else if (rewardsInCrate[i].rarity < rareValue)
            {
                itemText.color = rareColor;
            }
            else if (rewardsInCrate[i].rarity < commonValue)
            {
                itemText.color = commonColor;
            }
        }
    }

    public void HideDisplayer()
    {
        // Fades out over 0.3 s; the object stays active.
        canvasGroup.DOFade(0f, 0.3f);
    }
}
