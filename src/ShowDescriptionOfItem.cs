using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The description pop-up of an item or a technology: localized name, description and, for items,
/// their stats, shown at the pressed element's position.
/// </summary>
public class ShowDescriptionOfItem : MonoBehaviour
{
    public ItemsStorage itemsStorage;
    public TechnologiesTree technologiesTree;
    public LocalizationDictionary localizationDictionary;

    public Text nameText;
    public Text descriptionText;
    public Text statsText;

    /// <summary>
    /// An unknown item id hides the panel.
    /// </summary>
    public void ShowItemDescription(int itemId, Vector3 position)
    {
        BaseItemInfo item = itemsStorage.Items.FirstOrDefault(someItem => someItem.Id == itemId);
        if (item == null)
        {
            HideDescription();
            return;
        }

        // Stats come in pairs: a localization key, then its value.
        string[] stats = item.GetStats();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i + 1 < stats.Length; i += 2)
        {
            if (builder.Length > 0)
                builder.Append('\n');
            builder.Append(localizationDictionary.GetLocalizedValueName(stats[i], "not localized")).Append(": ").Append(stats[i + 1]);
        }

        Show(item.Name, builder.ToString(), position);
    }

    /// <summary>
    /// An unknown technology id hides the panel.
    /// </summary>
    public void ShowTechnologyDescription(int techId, Vector3 position)
    {
        Technology tech = technologiesTree.technologies.FirstOrDefault(someTech => someTech.id == techId);
        if (tech == null)
        {
            HideDescription();
            return;
        }

        Show(tech.name, string.Empty, position);
    }

    /// <summary>
    /// Press and release of an item view (args LongClickEventArgs): a pressed view with an item
    /// shows its description, anything else hides it.
    /// </summary>
    public void ShowDescriptionInRestObj(object sender, EventArgs e)
    {
        BaseInventoryItemView view = (BaseInventoryItemView)sender;
        if (((LongClickEventArgs)e).pressed && !view.itemSlot.IsEmpty)
        {
            ShowItemDescription(view.itemSlot.ItemID, view.transform.position);
        }
        else
        {
            HideDescription();
        }
    }

    public void HideDescription()
    {
        gameObject.SetActive(false);
    }

    private void Show(string key, string stats, Vector3 position)
    {
        nameText.text = localizationDictionary.GetLocalizedValueName(key, "not localized");
        descriptionText.text = localizationDictionary.GetLocalizedValueDescription(key, "not localized");
        statsText.text = stats;

        transform.position = position;
        gameObject.SetActive(true);
    }
}
