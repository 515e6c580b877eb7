using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fixed interface text shown in the current language; it refreshes whenever it is enabled.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedUIText : MonoBehaviour
{
    public string key;
    public LocalizationDictionary localizationDictionary;

    private void OnEnable()
    {
        Localize();
    }

    public void Localize()
    {
        GetComponent<Text>().text = localizationDictionary.GetLocalizedValueName(key, "not localized");
    }
}
