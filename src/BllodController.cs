/*
 * Flashes a blood overlay whose opacity grows as the player's health drops, then hides it after
 * timeShowBlood seconds; a new call cancels any flash still running and restarts it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BllodController : MonoBehaviour
{  
    public PlayerStatsSO playerStatsSO;
    public Transform bloodDisplay;
    public Image image;
    Coroutine showBlood;

    public float timeShowBlood = 1.5f;
    
    public void ShowBloodDisplay()
    {
        bloodDisplay.gameObject.SetActive(false);
        if (showBlood != null)
        {
            StopCoroutine(showBlood);
        }
        showBlood = StartCoroutine(ShowBlood());
    }

    IEnumerator ShowBlood ()
    {
        Color temp = image.color;
        // Alpha is one minus the health fraction: 25 of 100 HP gives 0.75, and full health gives
        // 0.
        image.color = new Color(temp.r, temp.g, temp.b, 1-(float)playerStatsSO.playerManager.currentPlayerStats.playerCurrentHP / (float)playerStatsSO.playerManager.currentPlayerStats.playerMaximumHP );
        bloodDisplay.gameObject.SetActive(true);
        yield return new WaitForSeconds(timeShowBlood);
        bloodDisplay.gameObject.SetActive(false);
        showBlood = null;
    }
}
