/*
 * Fills a loading screen: Update mirrors scenesManager.loadingLevel onto a bar and a percentage,
 * and ReloadScreen shows a random scene presentation with its localized texts, background and up
 * to three item icons, avoiding the previous pick when more than one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneLoadingController : MonoBehaviour
{
    public ScenesManager scenesManager;
    public ItemsStorage itemsStorage;
    public LocalizationDictionary localizationDictionary;

    public Image loadingBar;
    public Text loadingPercent;
    public Text presentationName;
    public Text presentationDescription;
    public Image presentationBackground;
    public List<ScenePresentation> scenePresentations;

    public GameObject itemIcon;
    public Transform iconContainer;

    private int currentIndex;
    private const int cellCount = 3;
    /// <summary>
    /// Starts at 100 so the first pick is never treated as a repeat in lists of up to 100 entries.
    /// </summary>
    private int prevIndex = 100;

    private void Update()
    {
        loadingBar.fillAmount = scenesManager.loadingLevel;
        // The int cast truncates, so a level of 0.996 shows 99%.
        loadingPercent.text = ((int)(scenesManager.loadingLevel * 100)).ToString() + "%";
    }
    public void ReloadScreen()
    {
        if (scenePresentations.Count != 0)
        {
            // Old icons are cleared first so icons from the previous presentation do not add up.
            Clear();
            do
            {
                do
                {
                    currentIndex = Random.Range(0, scenePresentations.Count);
                }
                while (currentIndex == prevIndex && scenePresentations.Count > 1);
            }
            while (prevIndex == 0 && scenePresentations.Count == 0);

            prevIndex = currentIndex;
            presentationName.text = localizationDictionary.GetLocalizedValueName(scenePresentations[currentIndex].loadingScreenDescription, "not localized");
            presentationDescription.text = localizationDictionary.GetLocalizedValueDescription(scenePresentations[currentIndex].loadingScreenDescription, "not localized");
            presentationBackground.sprite = scenePresentations[currentIndex].backgroundImage;
            // Shows at most cellCount icons, fewer when the presentation lists fewer item names.
            for (int i = 0; i < cellCount; i++)
            {
                if (i >= scenePresentations[currentIndex].itemsNames.Count)
                {
                    break;
                }
                var iconGameObject = Instantiate(itemIcon, iconContainer);
                iconGameObject.GetComponent<LoadingScreenItem>().SetSprite(scenePresentations[currentIndex].itemsNames[i]);
            }
        }

    }

    private void Clear()
    {
        foreach (Transform icon in iconContainer)
        {
            Destroy(icon.gameObject);
        }
    }
}
