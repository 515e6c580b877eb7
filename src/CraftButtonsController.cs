/*
 * Holds a craft quantity, shows it in a text field and notifies subscribers through changeCount
 * whenever it changes or the panel is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CraftButtonsController : MonoBehaviour
{
    public Text CountText;
    public int currentCount = 1;

    public event ChangeCountDelegate changeCount;
    

    void OnEnable()
    {
        // With no subscriber the count keeps its previous value; with one, it restarts at 1.
        if(changeCount != null)
        {
            currentCount = 1;
            CountText.text = currentCount.ToString();

            changeCount();
        }
    }

    public void CountChange(bool positive)
    {
        if(positive) {
            if(currentCount < 10) {
                currentCount++;
            }
        } else if(currentCount > 1) {
            currentCount--;
        }

        CountText.text = currentCount.ToString();

        if(changeCount != null)
        {
            changeCount();
        }
    }

    public void SetAbsolute(int value)
    {
        // Unlike CountChange, this applies no 1 to 10 range.
        currentCount = value;

        CountText.text = currentCount.ToString();

        if(changeCount != null)
        {
            changeCount();
        }
    }
}
