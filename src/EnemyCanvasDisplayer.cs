/*
 * Draws an enemy's health as a bar fill, a circle mesh and a number, along with its localized
 * name. It then rebuilds the layout of the number's parent so that its size follows the new text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyCanvasDisplayer : MonoBehaviour
{
    public Image hpBar;
    public Text mobNameText;
    public Text mobCurrentHPText;
    public CircleMessGenerator circleMesh;
    public LocalizationDictionary localizationDictionary;

    public void UpdateValues(string mobName, int currnetHP, int maxHP)
    {
        // For example, 30 of 120 HP gives a fill of 0.25.
        hpBar.fillAmount = (float)currnetHP / (float)maxHP;
        circleMesh.ShowHP(currnetHP,maxHP);
        mobNameText.text = localizationDictionary.GetLocalizedValueName(mobName, "not localized");        
        mobCurrentHPText.text = currnetHP.ToString();
        LayoutRebuilder.ForceRebuildLayoutImmediate(mobCurrentHPText.transform.parent as RectTransform);
    }

    public void UpdateCircle()
    {
        circleMesh.UpdateCircleHeight();
    }
}
