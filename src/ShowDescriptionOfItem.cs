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

    [Tooltip("Panel shown and hidden; this object when unset")]
    public Transform descriptionPanel;
    public Text nameText;
    public Text descriptionText;
    public Text statsText;

    private Transform Panel
    {
        get { return descriptionPanel != null ? descriptionPanel : transform; }
    }

    /// <summary>
    /// An unknown item id hides the panel.
    /// </summary>
    public void ShowItemDescription(int itemId, Vector3 position)
    {
        BaseItemInfo item = itemsStorage != null ? itemsStorage.Items.FirstOrDefault(someItem => someItem.Id == itemId) : null;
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
            builder.Append(Localize(stats[i], true)).Append(": ").Append(stats[i + 1]);
        }

        Show(item.Name, builder.ToString(), position);
    }

    /// <summary>
    /// An unknown technology id hides the panel.
    /// </summary>
    public void ShowTechnologyDescription(int techId, Vector3 position)
    {
        Technology tech = technologiesTree != null ? technologiesTree.technologies.FirstOrDefault(someTech => someTech.id == techId) : null;
        if (tech == null)
        {
            HideDescription();
            return;
        }

        Show(tech.name, string.Empty, position);
    }

    /// <summary>
    /// Press and release of a restore slot (sender RestoreSlotItemView, args LongClickEventArgs).
    /// </summary>
    public void ShowDescriptionInRestObj(object sender, EventArgs e)
    {
        BaseInventoryItemView view = sender as BaseInventoryItemView;
        LongClickEventArgs args = e as LongClickEventArgs;

        if (view != null && args != null && args.pressed && view.itemSlot != null && !view.itemSlot.IsEmpty)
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
        Panel.gameObject.SetActive(false);
    }

    private void Show(string key, string stats, Vector3 position)
    {
        if (nameText != null)
            nameText.text = Localize(key, true);
        if (descriptionText != null)
            descriptionText.text = Localize(key, false);
        if (statsText != null)
            statsText.text = stats;

        Panel.position = position;
        Panel.gameObject.SetActive(true);
    }

    private string Localize(string key, bool name)
    {
        if (localizationDictionary == null)
            return key;
        return name
            ? localizationDictionary.GetLocalizedValueName(key, "not localized")
            : localizationDictionary.GetLocalizedValueDescription(key, "not localized");
    }
}
